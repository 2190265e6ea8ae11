/*
 * In Awake, makes the serialized scroll view the forwarding target of this object's MyScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMSR : MonoBehaviour
{
    [SerializeField]
    private MyScrollRect horizontalMSR;

    void Awake()
    {
        GetComponent<MyScrollRect>().horizontalScrollRect = horizontalMSR;
    }
}
