/*
 * Drops coins and prizes onto the play area and turns plain coins into special ones. A left click
 * raycasts into the scene; if the point lies inside the spawnBounds box and the player has coins
 * and drops left, one coin spawns there and the player is charged. The public Spawn methods start
 * coroutines that drop batches at random points around an origin, spaced by fixed or computed
 * delays. Plain coins go into spawnedCoins, the pool GetRandomSpawnedCoin draws from.
 * MorphRandomCoinToSpecialCoin converts one of those through an iTween scale whose completion
 * calls ChangeCoin to swap its mesh and material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Single shared instance; a second Spawner removes its own component in Awake.
    /// </summary>
    public static Spawner instance;

    [Header("Spawning")]
    public Transform spawnOrigin;
    /// <summary>
    /// Plain coins dropped so far; special coins are never added, and MorphRandomCoinToSpecialCoin
    /// removes the coin it morphs.
    /// </summary>
    public List<Coin> spawnedCoins;
    /// <summary>
    /// Prefabs for special coins, looked up by data.type; each type to be dropped or morphed into
    /// must have an entry.
    /// </summary>
    public List<Coin> specialCoins;
    public Coin coinPrefab;
    public Prize emptyPrizePrefab;

    [Header("Limit morphing")]
    public Vector3 minPos;
    public Vector3 maxPos;

    public Collider spawnBounds;
    /// <summary>
    /// World-space edges of spawnBounds, filled by CalcBounds in Awake.
    /// </summary>
    private float rightBounds;
    private float leftBounds;
    private float topBounds;
    private float depthBoundsFar;
    private float depthBoundsNear;

    public LayerMask hitDetectionOn;

    private int coinsDropped;

    public static event System.EventHandler DroppedCoin = delegate { };
    public static event System.EventHandler OutOfCoins = delegate { };

    /// <summary>
    /// Radius of the editor gizmo only.
    /// </summary>
    public float testRadius;
    /// <summary>
    /// Default spawn height for rains and special drops when no override is given.
    /// </summary>
    public float dropHeight;

    public Transform container;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        CalcBounds();
    }
    private void Start()
    {
        DropChanceManager.instance.CalculateDropChances();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            SpawnCoin();
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space drops one Big special coin within 0.25 units of spawnOrigin.
            SpawnSpecialCoins(1, 0.25f, CoinType.Big);
        }
    }
    private void CalcBounds()
    {
        // Each edge lies half the collider's world bounds size to either side of its transform
        // position.
        Vector3 cube = spawnBounds.transform.position;
        rightBounds = cube.x + (spawnBounds.bounds.size.x / 2);
        leftBounds = cube.x - (spawnBounds.bounds.size.x / 2);
        topBounds = cube.y + (spawnBounds.bounds.size.y / 2);
        depthBoundsFar = cube.z + (spawnBounds.bounds.size.z / 2);
        depthBoundsNear = cube.z - (spawnBounds.bounds.size.z / 2);
    }
    void SpawnCoin()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos = Camera.main.ScreenToWorldPoint(mousePos);

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction * 100, Color.blue, 10);

        // Clicks over UI elements are ignored; the ray reaches 200 units and hits only
        // hitDetectionOn layers, and nothing drops while a menu is open.
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            if (Physics.Raycast(ray, out RaycastHit point, 200, hitDetectionOn) && !UIManager.instance.MenuIsActive())
            {
                // With no drops left the drop meter shakes; with no coins the shop opens and the
                // coin labels pulse. Neither case spends anything.
                if(Player.instance.data.canDrop == 0)
                {
                    UIManager.instance.ShakeDropMeter();
                    return;
                }
                if(Player.instance.data.coins == 0)
                {
                    UIManager.instance.ShowShop(false);
                    UIManager.instance.PulseAllCoinLabels();
                    return;
                }

                Vector3 hitPoint = point.point;

                // Only the upper y edge is checked, so points below the box still count if x and z
                // fit.
                if (hitPoint.x <= rightBounds && hitPoint.x >= leftBounds
                && hitPoint.y <= topBounds
                && hitPoint.z <= depthBoundsFar && hitPoint.z >= depthBoundsNear)
                {
                    // Each drop lands up to 0.25 units off the hit point in x and z and starts 2
                    // units above it.
                    hitPoint.x += Random.Range(-0.25f, 0.25f);
                    hitPoint.z += Random.Range(-0.25f, 0.25f);

                    Coin newCoin = coinPrefab.Spawn(container, new Vector3(hitPoint.x, hitPoint.y + 2, hitPoint.z), coinPrefab.transform.rotation);
                    spawnedCoins.Add(newCoin);
                    // The coin is paid before OutOfCoins is checked, so the event fires on the
                    // drop that spends the last coin.
                    Player.instance.IncreaseReduceCoins(-1);
                    Player.instance.data.canDrop--;

                    if(Player.instance.data.coins == 0)
                    {
                        OutOfCoins(this, null);
                    }  

                    coinsDropped++;

                    DroppedCoin(this, null);
                }
            }
        }
        Physics.Raycast(mousePos, Vector3.forward);
    }

    /// <summary>
    /// Each Spawn method only starts a coroutine and returns at once; the drops happen over the
    /// following frames.
    /// </summary>
    public void SpawnCoinsAtPosition(int amount, float radius, Vector3 position, float? overrideDropHeight)
    {
        StartCoroutine(CoinRain(amount, radius, position, overrideDropHeight));
    }
    public void SpawnCoinsAtRandomPosition(int amount, float radius, float? overrideDropHeight)
    {
        StartCoroutine(CoinRain(amount, radius, spawnOrigin.position, overrideDropHeight));
    }
    public void SpawnCoinsAtRandomPositionOverTime(int amount, float radius, float? overrideDropHeight, float? time)
    {
        // A null time falls back to the fixed 0.1 s spacing of CoinRain.
        if(time == null)
            StartCoroutine(CoinRain(amount, radius, spawnOrigin.position, overrideDropHeight));
        else
            StartCoroutine(CoinRainOverTime(amount, radius, spawnOrigin.position, overrideDropHeight, time));
    }
    public void SpawnCoinsAtRandomPositionWithStandardRotation(int amount, float radius, float? overrideHeight)
    {
        StartCoroutine(CoinRainWithoutRotation(amount, radius, spawnOrigin.position, overrideHeight));
    }
    public void SpawnPrizesAtRandomPosition(int amount, float radius)
    {
        StartCoroutine(PrizeRain(amount, radius));
    }
    IEnumerator PrizeRain(int amount, float radius)
    {
        for (int i = 0; i < amount; i++)
        {
            // Prizes always start at dropHeight and each gets a random collectible from
            // CollectionsManager, one every 0.5 s.
            Vector3 originPoint = spawnOrigin.position;
            originPoint.x += Random.Range(-radius, radius);
            originPoint.z += Random.Range(-radius, radius);
            originPoint.y = dropHeight;
            Prize newPrize = emptyPrizePrefab.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
            newPrize.SetPrize(CollectionsManager.instance.GetCollectible(), true);

            yield return new WaitForSeconds(0.5f);
        }
    }
    IEnumerator CoinRain(int amount, float radius, Vector3 origin, float? overrideDropHeight)
    {
        for (int i = 0; i < amount; i++)
        {
            Vector3 originPoint = origin;
            originPoint.x += Random.Range(-radius, radius);
            originPoint.z += Random.Range(-radius, radius);

            // overrideDropHeight replaces dropHeight when given; the origin's own y is never used.
            if (overrideDropHeight != null)
                originPoint.y = (float)overrideDropHeight;
            else
                originPoint.y = dropHeight;

            Coin c = coinPrefab.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));

            spawnedCoins.Add(c);

            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator CoinRainOverTime(int amount, float radius, Vector3 origin, float? overrideDropHeight, float? time)
    {
        // step = time / amount: 20 coins over 4 s gives 0.2 s between drops.
        float step = 0;
        if (time != null)
            step = (float)time / amount;

        for (int i = 0; i < amount; i++)
        {
            Vector3 originPoint = origin;
            originPoint.x += Random.Range(-radius, radius);
            originPoint.z += Random.Range(-radius, radius);

            if (overrideDropHeight != null)
                originPoint.y = (float)overrideDropHeight;
            else
                originPoint.y = dropHeight;

            Coin c = coinPrefab.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));

            spawnedCoins.Add(c);

            yield return new WaitForSeconds(step);
        }
    }

    IEnumerator CoinRainWithoutRotation(int amount, float radius, Vector3 origin, float? overrideDropHeight)
    {
        for (int i = 0; i < amount; i++)
        {
            Vector3 originPoint = origin;
            originPoint.x += Random.Range(-radius, radius);
            originPoint.z += Random.Range(-radius, radius);

            if (overrideDropHeight != null)
                originPoint.y = (float)overrideDropHeight;
            else
                originPoint.y = dropHeight;

            // Every coin is laid at a fixed 90-degree x rotation instead of a random one.
            Coin c = coinPrefab.Spawn(container, originPoint, Quaternion.Euler(90, 0, 0));

            spawnedCoins.Add(c);

            yield return new WaitForSeconds(0.1f);
        }
    }
    public void SpawnSpecialCoins(int amount, float radius)
    {
        StartCoroutine(DropSpecialCoins(amount, radius));
    }
    public void SpawnSpecialCoins(int amount, float radius, CoinType type)
    {
        StartCoroutine(DropSpecialCoins(amount, radius, type));
    }
    public void SpawnSpecialCoins(CoinType[] coins, float radius)
    {
        StartCoroutine(DropSpecialCoins(coins, radius));
    }
    public void SpawnSpecialCoinsOverTime(int amount, float radius, Vector3 origin, float? overrideHeight, float? time)
    {
        StartCoroutine(DropSpecialCoinsOverTime(amount, radius, origin, overrideHeight, time));
    }
    public void SpawnSpecialCoinsOverTime(float radius, Vector3 origin, CoinType[] coins, float? overrideHeight, float? time)
    {
        StartCoroutine(DropSpecialCoinsOverTime(radius, origin, coins, overrideHeight, time));
    }
    Vector3 GetRandomSpawnPoint(float radius)
    {
        Vector3 originPoint = spawnOrigin.position;
        originPoint.x += Random.Range(-radius, radius);
        originPoint.z += Random.Range(-radius, radius);
        originPoint.y = dropHeight;
        return originPoint;
    }
    IEnumerator DropSpecialCoins(int amount, float radius)
    {
        // Draws without replacement from a copy, so each special coin drops at most once; amount
        // is capped at the pool size, so asking for 8 from 5 drops 5.
        var tempSpecials = new List<Coin>();
        tempSpecials.AddRange(specialCoins);
        if(amount > specialCoins.Count)
        {
            amount = specialCoins.Count;
        }
        for (int i = 0; i < amount; i++)
        {
            Vector3 originPoint = GetRandomSpawnPoint(radius);
            int index = Random.Range(0, tempSpecials.Count);
            GameObject coinToDrop = tempSpecials[index].gameObject;
            tempSpecials.RemoveAt(index);

            // Special coins are not added to spawnedCoins, so they are never chosen for morphing.
            coinToDrop.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360))); 
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator DropSpecialCoins(int amount, float radius, CoinType type)
    {
        for (int i = 0; i < amount; i++)
        {
            Vector3 originPoint = GetRandomSpawnPoint(radius);

            // The first special coin of that type is dropped amount times.
            GameObject coinToDrop = specialCoins.Find(x => x.data.type == type).gameObject;

            coinToDrop.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator DropSpecialCoins(CoinType[] coins, float radius)
    {
        for (int i = 0; i < coins.Length; i++)
        {
            Vector3 originPoint = GetRandomSpawnPoint(radius);

            // Each array entry drops its own type, in order, 0.1 s apart.
            GameObject coinToDrop = specialCoins.Find(x => x.data.type == coins[i]).gameObject;

            coinToDrop.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator DropSpecialCoinsOverTime(int amount, float radius, Vector3 origin, float? overrideDropHeight, float? time)
    {
        float step = 0;
        List<Coin> tempSpecials = new List<Coin>();
        tempSpecials.AddRange(specialCoins);
        // Example: time 3 with amount 6 gives 0.5 s between non-Big drops; a Big pick spawns
        // nothing and adds no wait.
        if (time != null)
            step = (float)time / amount;
        for (int i = 0; i < amount && tempSpecials.Count > 0; i++)
        {
            Vector3 originPoint = origin;
            originPoint.x += Random.Range(-radius, radius);
            originPoint.z += Random.Range(-radius, radius);

            if (overrideDropHeight != null)
                originPoint.y = (float)overrideDropHeight;
            else
                originPoint.y = dropHeight;

            int index = Random.Range(0, tempSpecials.Count);
            GameObject coinToDrop = tempSpecials[index].gameObject;
            // Every pick leaves the pool; a Big pick is redone, and the drops end when the pool is
            // empty.
            tempSpecials.RemoveAt(index);
            if(coinToDrop.GetComponent<Coin>().data.type != CoinType.Big)
            {
                coinToDrop.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));

                yield return new WaitForSeconds(step);
            }
            else
            {
                i--;
            }
        }
    }
    IEnumerator DropSpecialCoinsOverTime(float radius, Vector3 origin, CoinType[] coins, float? overrideDropHeight, float? time)
    {
        float step = 0;
        List<Coin> tempSpecials = new List<Coin>();
        tempSpecials.AddRange(specialCoins);
        // The step uses the full array length even though Big entries drop nothing: 4 entries over
        // 2 s wait 0.5 s each, so with one Big entry the drops end after 1.5 s.
        if (time != null)
            step = (float)time / coins.Length;
        for (int i = 0; i < coins.Length; i++)
        {
            Vector3 originPoint = origin;
            originPoint.x += Random.Range(-radius, radius);
            originPoint.z += Random.Range(-radius, radius);

            if (overrideDropHeight != null)
                originPoint.y = (float)overrideDropHeight;
            else
                originPoint.y = dropHeight;
            GameObject coinToDrop = specialCoins.Find(x => x.data.type == coins[i]).gameObject;
            // A Big entry is skipped.
            if(coinToDrop.GetComponent<Coin>().data.type != CoinType.Big)
            {
                coinToDrop.Spawn(container, originPoint, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
                yield return new WaitForSeconds(step);
            }

        }
    }

    internal void MorphRandomCoinToSpecialCoin()
    {
        // A Big result is discarded and a new type is drawn by recursion.
        CoinType specialCoinType = DropChanceManager.instance.GetRandomCoinType();
        if(specialCoinType == CoinType.Big)
        {
            MorphRandomCoinToSpecialCoin();
            return;
        }
        // Null when no tracked coin is in the morph area; then nothing changes.
        Coin coin = GetRandomSpawnedCoin();

        if (coin == null)
            return;

        // Removing the coin from spawnedCoins keeps it from being picked again.
        spawnedCoins.Remove(coin);
        coin.morphed = true;
        GameObject newCoin = specialCoins.Find(x => x.data.type == specialCoinType).gameObject;
        CoinData specialData = newCoin.GetComponent<Coin>().data;

        // The coin takes its type, value and dropOffValue from the special prefab at once, before
        // its look changes.
        coin.data.type = specialCoinType;
        coin.data.value = specialData.value;
        coin.data.dropOffValue = specialData.dropOffValue;

        GameObject oldCoin = coin.gameObject;

        coin.mainTransformEffect.Play();

        // Scales the coin to the prefab's scale after 0.25 s over 0.66 s; on completion iTween
        // sends ChangeCoin to this object with the coin, so that method's name and parameter must
        // stay in step.
        iTween.ScaleTo(oldCoin,
    iTween.Hash(
        "name", "CoinScale",
        "scale", newCoin.transform,
        "delay", 0.25f,
        "time", 0.66f,
        "easetype", iTween.EaseType.easeInOutBounce,
        "oncomplete", "ChangeCoin",
        "oncompletetarget", this.gameObject,
        "oncompleteparams", coin));
    }

    void ChangeCoin(Coin coin)
    {
        StartCoroutine(Change(coin));
    }
    IEnumerator Change(Coin coin)
    {
        // Finds the prefab by the type set during the morph and swaps the effects, then after 0.1
        // s copies the prefab's shared mesh and material onto the coin.
        GameObject newCoin = specialCoins.Find(x => x.data.type == coin.data.type).gameObject;
        coin.mainTransformEffect.Stop();
        coin.secondaryTransformEffect.Play();
        yield return new WaitForSeconds(0.1f);
        coin.GetComponent<MeshFilter>().sharedMesh = newCoin.GetComponent<MeshFilter>().sharedMesh;
        coin.GetComponent<MeshRenderer>().sharedMaterial = newCoin.GetComponent<MeshRenderer>().sharedMaterial;
    }
    Material current;
    void ValueTo(float newValue)
    {
        // Lifts the linear value to gamma space and scales white by it for the emission color of
        // current.
        current.SetColor("_EmissionColor", Color.white * Mathf.LinearToGammaSpace(newValue));
    }

    /// <summary>
    /// Returns a random plain coin inside the morph area between minPos and maxPos, or null when
    /// none is there.
    /// </summary>
    internal Coin GetRandomSpawnedCoin()
    {
        // An empty list returns null at once.
        if (spawnedCoins.Count < 1)
            return null;

        // Strict bounds on x and z only: a coin exactly on an edge counts as outside.
        bool InMorphArea(Coin c)
        {
            Vector3 pos = c.transform.position;
            return pos.z > minPos.z && pos.z < maxPos.z && pos.x > minPos.x && pos.x < maxPos.x;
        }

        int index = Random.Range(0, spawnedCoins.Count);
        Coin coin = spawnedCoins[index];

        if(InMorphArea(coin))
        {
            return coin;
        }
        else if (spawnedCoins.Exists(InMorphArea))
        {
            // Retries by recursion while some tracked coin is inside the area.
            return GetRandomSpawnedCoin();
        }
        return null;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Editor-only marker of testRadius around spawnOrigin.
        Gizmos.DrawWireSphere(spawnOrigin.position, testRadius);
    }
}
