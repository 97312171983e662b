/*
 * Acts as one build-menu button for a tower prototype. Init keeps the prototype id and cost and
 * picks one of the inspector-assigned preview models by the prototype's basis name. It moves that
 * model to this button's local position, merges its meshes, tints its emission by element and
 * shows it. ColliderEnabled turns clicking on or off and greys the label, sprites and model
 * together, and an NGUI click passes the id to towerClick.
 */
using UnityEngine;
using DG.Tweening;

public class TowerProtatypeView : MonoBehaviour
{
    public System.Action<string> towerClick;
    [SerializeField]
    private BoxCollider boxCollider;
    [SerializeField]
    private UILabel costLabel;
    [SerializeField]
    private UISprite energySprite;
    [SerializeField]
    private UISprite[] borders;
    private string _id = string.Empty;

    [SerializeField]
    private VisualTowerForButtons gauss;
    [SerializeField]
    private VisualTowerForButtons gaussPremium;
    [SerializeField]
    private VisualTowerForButtons rocket;
    [SerializeField]
    private VisualTowerForButtons rocketPremium;
    [SerializeField]
    private VisualTowerForButtons laser;
    [SerializeField]
    private VisualTowerForButtons laserPremium;
    [SerializeField]
    private VisualTowerForButtons gatling;
    [SerializeField]
    private VisualTowerForButtons mortar;
    [SerializeField]
    private VisualTowerForButtons distruptor;

    private VisualTowerForButtons currModel;

    public string ProtatypeId { get { return _id; } set { _id = value; } }

    public void SetSprite(string name)
    {
        energySprite.spriteName = name;
    }

    public int Cost { get; internal set; }

    public void Init(Prototype prototype)
    {

        // Clearing the model first means a basis name with no match shows no preview.
        currModel = null;
        ProtatypeId = prototype.PrototypeId;
        switch (prototype.MyBasis.name)
        {
            case "Gauss":
                currModel = gauss;
                break;
            case "GaussPremium":
                currModel = gaussPremium;
                break;
            case "Arrows":
                // The basis named Arrows uses the gatling model.
                currModel = gatling;
                break;
            case "Disruptor":
                currModel = distruptor;
                break;
            case "Laser":
                currModel = laser;
                break;
            case "LaserPremium":
                currModel = laserPremium;
                break;
            case "Rocket":
                currModel = rocket;
                break;
            case "RocketPremium":
                currModel = rocketPremium;
                break;
            case "Mortar":
                currModel = mortar;
                break;
            default:
                break;
        }
        if(currModel != null)
        {
            // The model takes the button's local position, not its world position.
            currModel.transform.localPosition = transform.localPosition;
            currModel.CombineMeshes();
            currModel.SetEmmisionColor(MyAssetStaticManager.GetEmmisionTowerColor(prototype.MyElement.EType));
            currModel.gameObject.SetActive(true);
        }
        // Replaces the inspector collider with the one on this object; if there is none,
        // ColliderEnabled only changes colours.
        boxCollider = GetComponent<BoxCollider>();
        Cost = prototype.GetBaseCost();
        costLabel.text = Cost.ToString();
    }

    public void ColliderEnabled(bool enabled)
    {
        if (boxCollider != null)
        {
            boxCollider.enabled = enabled;
        }

        costLabel.color = enabled ? Color.white : Color.gray;
        if (currModel != null)
        {
            currModel.SetEnabled(enabled);
        }
        energySprite.color = enabled ? Color.white : Color.gray;
        foreach (var border in borders)
        {
            border.color = enabled ? Color.white : Color.gray;
        }
    }

    private void OnClick()
    {
        // With no subscriber a click does nothing.
        if (towerClick != null)
        {
            towerClick(ProtatypeId);
        }
    }
}
