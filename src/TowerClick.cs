/*
 * Broadcasts tower_click with the TowerBase on the same object when NGUI sends it a click.
 */
using UnityEngine;

public class TowerClick : MonoBehaviour
{
    private TowerBase baseControl;

    private void Awake()
    {
        baseControl = GetComponent<TowerBase>();
    }

    private void OnClick()
    {
        Messenger<TowerBase>.Broadcast("tower_click", baseControl, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
