/*
 * Empty MonoBehaviour component; it defines no fields or behaviour.
 */
using UnityEngine;

namespace WelbeVel.SimpleMissions
{
    public class BusLine : MonoBehaviour
    {

    }
}
