/*
 * Drops a rock onto the board, then on impact shakes the camera, plays particles and can push
 * nearby coins away. Awake records the rock's resting position and lifts it. Drop tweens it back
 * down, and the tween calls Hit when it finishes. Explode hides the rock and lifts it again, ready
 * for the next Drop.
 */
using UnityEngine;
using System.Collections;

public class RockMovement : MonoBehaviour 
{
	public CustomParticleSystem hitParticles;
	public CustomParticleSystem explodeParticles;
	public GameObject rock;
	
	[HideInInspector]
	public float dropDelay;

	public Transform[] pathArray;

	Vector3 startPosition;
	
	public bool addForceOnImpact;
	public float force;
	public float forceRadius;
	
	void Awake()
	{
		startPosition = rock.transform.position;
		
		// Local y 16 is where each drop starts.
		rock.transform.localPosition = new Vector3(rock.transform.localPosition.x, 16, 0); 
	}
	
	void Start()
	{
		rock.gameObject.SetActive(false);
	}
	
	void Update()
	{

	}
	
	public void Drop()
	{
		rock.gameObject.SetActive(true);
		
		iTween.MoveTo(rock, iTween.Hash("y", startPosition.y, "delay", dropDelay, "time", 0.5f, "easeType", iTween.EaseType.easeInExpo, "oncompletetarget", this.gameObject, "oncomplete", "Hit"));
	}
	
	public void Explode()
	{
		StartCoroutine(ExplodeRoutine());
	}
	
	IEnumerator ExplodeRoutine()
	{
		yield return new WaitForSeconds(dropDelay);
		
		CameraShake.instance.ShakeCamera(1f, 2.5f, Camera.main);
				
		explodeParticles.Play();
	
		yield return new WaitForSeconds(0.02f);
	
		rock.gameObject.SetActive(false);
		Reset();
	}

	void Hit()
	{
		CameraShake.instance.ShakeCamera(0.33f, 5, Camera.main);
		
		if(addForceOnImpact)
		{
			Vector3 pos = transform.position;
			
			Collider[] colliders = Physics.OverlapSphere(pos, forceRadius);
			foreach(Collider hit in colliders)
			{
				Rigidbody rb = hit.GetComponent<Rigidbody>();
				
				if(rb != null && rb.tag == "Coin")
				{
					// Only coins with a smaller z than this object are pushed.
					if(rb.transform.position.z < pos.z)
					{
						rb.AddExplosionForce(force, pos, 100, 3, ForceMode.Force);
					}
				}
			}
		}
		
		hitParticles.Play();
			
		SoundManager.instance.PlayClip("RockHit", true);
	}
	
	void OnDrawGizmos()
	{
		iTween.DrawPath(pathArray);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, forceRadius);
	}
	
	/// <summary>
	/// Unity also calls a method named Reset when the component is reset in the editor.
	/// </summary>
	void Reset()
	{
		rock.transform.localPosition = new Vector3(rock.transform.localPosition.x, 16, 0); 
	}
}
