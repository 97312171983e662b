/// <summary>
/// One opened mission as the mission list shows it: its place in the list, its data and the best
/// stars earned on it.
/// </summary>
public class MissionItem {
  public int Index;
  public Mission Mission;
  public int Stars;

  public MissionItem(int index, Mission mission, int stars) {
    Index = index;
    Mission = mission;
    Stars = stars;
  }
}
