/*
 * Marks one placement cell at grid position Xpos/Ypos. It tracks whether the cell is occupied
 * through its linked PathPoint and carves a NavMeshObstacle while occupied. Its Availiable flag
 * drives three view states that set the sprites, particle object and collider. When the cell is
 * available, a click or drop broadcasts drop_area_click with the cell.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class DropArea : MonoBehaviour
{
    public int Ypos;
    public int Xpos;

    public bool IsDefaultDropZone = false;

    public bool Busy
    {
        // With no lockPathPoint the cell always reports busy; otherwise the path point's flag is
        // used and the local _isBusy is ignored.
        get
        {
            if (lockPathPoint != null)
            {
                return lockPathPoint.IsBusy;
            }
            return true;
        }
        // Writes both the path point, if present, and the local IsBusy flag, so the two stay in
        // step.
        set
        {
            if (lockPathPoint != null)
            {
                lockPathPoint.IsBusy = value;
            }
            
            IsBusy = value;
        }
    }

    protected bool _availiable = true;

    [ExposeProperty]
    public bool Availiable
    {
        get { return _availiable; }
        // Only moves between UNAVALEBLE and VISIBLE. Example: a cell in SELECT that is set
        // available stays in SELECT, while setting it unavailable from any other state hides it.
        set
        {
            _availiable = value;
            if (_availiable && myState == DropAreaViewState.UNAVALEBLE)
            {
                SetVisibleState(DropAreaViewState.VISIBLE);
            }
            else if (!_availiable && myState != DropAreaViewState.UNAVALEBLE)
            {
                SetVisibleState(DropAreaViewState.UNAVALEBLE);
            }                 
        }
    }

    protected bool _isBusy;

    /// <summary>
    /// Carving makes the NavMesh route agents around the occupied cell. Unless sendMessage is
    /// false, build_tower_on_path is broadcast after the flags change.
    /// </summary>
    public virtual void SetObstacle(bool enable, bool sendMessage = true)
    {
        obstacle.enabled = enable;
        obstacle.carving = enable;

        IsBusy = enable;
        Busy = enable;
        
        if (sendMessage)
        {
            Messenger.Broadcast("build_tower_on_path");
        }
    }

    public bool IsBusy
    {
        get { return _isBusy; }
        set
        {
            _isBusy = value;
        }
    }

    public bool IsObstacle
    {
        get { return obstacle.carving;}
    }

    private Collider mCol;

    [SerializeField]
    public PathPoint lockPathPoint;

    [SerializeField]
    public GameObject ps;
    public bool IsVisited=false;
    NavMeshObstacle obstacle;
    public DropAreaViewState myState;
    /// <summary>
    /// Caches the collider and obstacle that SetVisibleState, SetObstacle and IsObstacle use, so
    /// those must not run before Awake.
    /// </summary>
    public virtual void Awake()
    {
        mCol = GetComponent<Collider>();
        obstacle = GetComponent<NavMeshObstacle>();
    }

    public event Action<Vector3> Clicked;

    public virtual void SetVisibleState(DropAreaViewState state)
    {
        // Returns when the state is unchanged, so writing myState directly to a value skips that
        // state's sprite and collider setup.
        if (state == myState)
        {
            return;
        }

        myState = state;

        switch (state)
        {
            case DropAreaViewState.VISIBLE:
                {                    
                    foreach (var sprite in sprites)
                    {
                        sprite.gameObject.SetActive(true);
                        sprite.color = new Color(1, 1, 1, 0.5f);
                    }                  
                    mCol.enabled = true;
                    ps.SetActive(false);
                    break;
                }
            case DropAreaViewState.SELECT:
                {
                    foreach (var sprite in sprites)
                    {
                        sprite.gameObject.SetActive(true);
                        sprite.color = new Color(0.2f, 1.0f, 0.717f, 1.0f);
                    }

                    ps.SetActive(true);
                    mCol.enabled = true;
                    break;
                }
            // Disabling the collider stops clicks and drops from reaching OnClick and OnDrop.
            case DropAreaViewState.UNAVALEBLE:
                {
                    foreach (var sprite in sprites)
                    {
                        sprite.gameObject.SetActive(false);
                    }
                    mCol.enabled = false;
                    ps.SetActive(false);
                    break;
                }
        }
    }

    protected virtual void OnClick()
    {
        if (Availiable)
        {
            Messenger<DropArea>.Broadcast("drop_area_click",this);
        }
    }

    /// <summary>
    /// A drop is handled exactly like a click.
    /// </summary>
    protected virtual void OnDrop()
    {
        OnClick();
    }

    [SerializeField]
    public SpriteRenderer[] sprites;

   

    internal void TurnOn(bool active = true)
    {
        gameObject.SetActive(active);
    }
}
