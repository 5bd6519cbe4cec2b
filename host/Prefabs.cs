/*
 * Makes in code every prefab the scripts spawn (chips, prize, message, collection panels, poof and
 * hit particles) and supplies the object helpers the scene builders share. Create sets the asset
 * flag so that Go makes prefab assets through Engine.NewPrefab, then clears it in a finally block
 * so that later scene builds make ordinary objects. GameHost.Start calls Create before any scene
 * is built, and the main scene reads the static fields it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The prefabs the scripts spawn (Unity's prefab assets), made in code; art is a blank placeholder.
public static class Prefabs
{
    /// <summary>
    /// Filled by Create; null before it runs.
    /// </summary>
    public static GameObject Chip, Prize, Message, CollectionPanel, CollectibleUI, Poof, Particles;
    // Every chip by its type: Normal is Chip, the others are the special chips.
    public static readonly Dictionary<CoinType, GameObject> Chips = new Dictionary<CoinType, GameObject>();

    /// <summary>
    /// While true, Go makes prefab assets instead of scene objects.
    /// </summary>
    static bool asset;
    /// <summary>
    /// Shared by every chip: zero dynamic friction, like the dozer's material.
    /// </summary>
    static readonly PhysicMaterial ChipMaterial = new PhysicMaterial("Chip") { dynamicFriction = 0 };

    // --- helpers shared with the scene builder: objects go to the prefab assets while Create runs ---
    internal static GameObject Go(string name, Transform parent = null, Vector3 position = default)
    {
        var go = asset ? Engine.NewPrefab(name) : new GameObject(name);
        // Parents without keeping world position, so the position given is always local to the
        // parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }
    internal static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component => Go(name, parent, position).AddComponent<T>();
    internal static RectTransform Rect(string name, Transform parent, Vector3 position = default) => Add<RectTransform>(name, parent, position);
    internal static Text Label(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }
    internal static CustomParticleSystem Fx(string name, Transform parent, Vector3 position = default)
    {
        var go = Go(name, parent, position);
        // Every Fx gets a ParticleSystem with a 1 s duration plus a CustomParticleSystem, and the
        // CustomParticleSystem is what is returned.
        go.AddComponent<ParticleSystem>().duration = 1;
        return go.AddComponent<CustomParticleSystem>();
    }
    /// <summary>
    /// Any art asset is a new, empty object of type T that carries only the name.
    /// </summary>
    internal static T Art<T>(string name) where T : Object, new() => new T { name = name };
    internal static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var c = go.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        if (trigger) go.layer = 2; // Ignore Raycast: taps pass through triggers
        return c;
    }

    public static void Create()
    {
        asset = true;
        try
        {
            // Clearing lets Create run again after a new Start without stale entries; every
            // CoinType then gets exactly one chip.
            Chips.Clear();
            foreach (CoinType t in Enum.GetValues(typeof(CoinType))) Chips[t] = NewChip(t);
            Chip = Chips[CoinType.Normal];

            Prize = Go("Prize");
            Prize.tag = "Collectible";
            // The prize weighs 100, the same as a chip, and its friction 0.8 material is held on
            // the Prize component.
            Prize.AddComponent<Rigidbody>().mass = 100;
            var prize = Prize.AddComponent<Prize>();
            prize.prizePhysicsMaterial = new PhysicMaterial("Prize") { dynamicFriction = 0.8f };
            prize.sparkles = Fx("Sparkles", Prize.transform);

            Message = Rect("Message", null).gameObject;
            Message.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 200);
            Message.AddComponent<CanvasGroup>();
            var m = Message.AddComponent<MessageObject>();
            m.baseShine = Add<Image>("BaseShine", Message.transform);
            m.shine = Add<Image>("Shine", Message.transform);
            m.text = Label("MessageText", Message.transform);
            m.particles = Fx("MessageParticles", Message.transform);

            // CollectibleUI is made before CollectionPanel, because the panel keeps it as its
            // collectible prefab.
            CollectibleUI = Rect("CollectibleUI", null).gameObject;
            var c = CollectibleUI.AddComponent<CollectibleUI>();
            c.Counter = Label("Counter", CollectibleUI.transform, "0/0");
            c.Checkmark = Add<Image>("Checkmark", CollectibleUI.transform);
            c.MeshFilter = Add<MeshFilter>("CollectibleMesh", CollectibleUI.transform);
            c.MeshRenderer = c.MeshFilter.gameObject.AddComponent<MeshRenderer>();

            CollectionPanel = Rect("CollectionPanel", null).gameObject;
            var p = CollectionPanel.AddComponent<CollectionUI>();
            p.collectionName = Label("CollectionName", CollectionPanel.transform);
            p.currentTier = Label("CurrentTier", CollectionPanel.transform);
            p.currentReward = Label("CurrentReward", CollectionPanel.transform);
            p.nextReward = Label("NextReward", CollectionPanel.transform);
            p.CollectiblesContainer = Rect("Collectibles", CollectionPanel.transform).gameObject;
            p.CollectibleUI_Prefab = CollectibleUI;

            Poof = Go("Poof");
            Poof.AddComponent<ParticleSystem>().loop = false;
            Particles = Fx("Particles", null).gameObject;
            // Overrides Fx's 1 s duration with 0.5 s.
            Particles.GetComponent<ParticleSystem>().duration = 0.5f;
        }
        finally { asset = false; }
    }

    // Chips lie flat: a 1 x 0.2 x 1 box. Special chips differ in type, value, drop-off value and look.
    static GameObject NewChip(CoinType type)
    {
        var go = Go(type == CoinType.Normal ? "Chip" : type + "Chip");
        go.tag = "Coin";
        // Big chips are scaled 1.6 on all axes; the scale sits on the root, so the collider grows
        // with it.
        if (type == CoinType.Big) go.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
        go.AddComponent<MeshFilter>().sharedMesh = Art<Mesh>(type == CoinType.Big ? "BigChip" : "Chip");
        go.AddComponent<MeshRenderer>().sharedMaterial = Art<Material>(type + "Chip");
        go.AddComponent<Rigidbody>().mass = 100; // Coin doubles it toward the back; forces are scaled to it
        Box(go, new Vector3(1, 0.2f, 1)).material = ChipMaterial;
        var coin = go.AddComponent<Coin>();
        coin.data.type = type;
        // Face value: HighValue 2, HighValue5 5, HighValue10 10, and every other type 1.
        coin.data.value = type == CoinType.HighValue ? 2 : type == CoinType.HighValue5 ? 5 : type == CoinType.HighValue10 ? 10 : 1;
        // Drop-off value: Normal 1, Big 5, and every other type 2.
        coin.data.dropOffValue = type == CoinType.Normal ? 1 : type == CoinType.Big ? 5 : 2;
        coin.mainTransformEffect = Fx("MainTransformEffect", go.transform);
        coin.secondaryTransformEffect = Fx("SecondaryTransformEffect", go.transform);
        return go;
    }
}
