/*
 * Gathers every DropArea under this object at Awake and publishes itself through the static Link.
 * Each frame it spins the sprite layers of each cell that is not UNAVALEBLE. ShowAvaleble and Hide
 * switch the cells' GameObjects on and off.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropZonesController : MonoBehaviour
{
    public List<DropArea> dropAreaList = new List<DropArea>();

    public static DropZonesController Link;

    private const string TAG = "DropZonesController";

    GameObject DropAreaPanel;
    private void Awake()
    {
        Link = this;
        DropAreaPanel = gameObject;
        dropAreaList.Clear();
        // GetComponentsInChildren skips inactive children by default, so cells inactive during
        // Awake are left out of the list.
        dropAreaList = new List<DropArea>(DropAreaPanel.GetComponentsInChildren<DropArea>());
    }

    /// <summary>
    /// Degrees per second, by sprite index. Index 0 stays still, 1 and 3 turn one way and 2 turns
    /// the other; sprites past index 3 have no entry and do not rotate.
    /// </summary>
    List<Vector3> RotationSpeed = new List<Vector3>() { new Vector3(0, 0, 0), new Vector3(0, 0, 100),
                                        new Vector3(0, 0, -100), new Vector3(0, 0, 100)};

    void Update()
    {
        foreach (DropArea dropArea in dropAreaList)
        {
            if (dropArea.myState == DropAreaViewState.UNAVALEBLE)
            {
                continue;
            }
            for (int i = 1; i < dropArea.sprites.Length; i++)
            {
                if (RotationSpeed.Count > i)
                {
                    // Unscaled delta time keeps the markers turning while the time scale is 0.
                    dropArea.sprites[i].transform.Rotate(RotationSpeed[i] * Time.unscaledDeltaTime);
                }
            }
        }
    }

    bool isShow;
    /// <summary>
    /// Acts as a toggle: a second call hides every cell instead. Only available cells are switched
    /// on.
    /// </summary>
    public void ShowAvaleble()
    {
        if (isShow)
        {
            Hide();
            return;
        }

        foreach (DropArea dropArea in dropAreaList)
        {
            if (dropArea != null && dropArea.Availiable)
            {
                dropArea.TurnOn();
            }
        }
        isShow = true;
    }

    public void Hide()
    {
        foreach (DropArea dropArea in dropAreaList)
        {
            if (dropArea != null)
            {
                dropArea.TurnOn(false);
            }
        }
        isShow = false;
    }
}
