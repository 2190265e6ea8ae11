/*
 * Empty MonoBehaviour; attaching it adds no behavior.
 */
using UnityEngine;

namespace Lost
{
    public class RegisterScr : MonoBehaviour
    {
    }
}
