/*
 * Empty component. SubMenu turns this object's GameObject on and off.
 */
using UnityEngine;

public class MenuBackground : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
