/*
 * Model data holding one GaussTowerCharge for each element type, from none through earth.
 */
using UnityEngine;

public class PlasmaModelData : ModelData {
  public GaussTowerCharge noneCharge;
  public GaussTowerCharge fireCharge;
  public GaussTowerCharge waterCharge;
  public GaussTowerCharge airCharge;
  public GaussTowerCharge earthCharge;
}
