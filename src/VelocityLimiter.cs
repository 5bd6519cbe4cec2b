/*
 * Sets limitX on the Coin of each collider tagged Coin that enters this trigger; other tags are
 * ignored.
 */
using UnityEngine;

public class VelocityLimiter : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        switch(other.tag)
        {
            case "Coin":
                other.GetComponent<Coin>().limitX = true;
                break;
        }
    }
}
