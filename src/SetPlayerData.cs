/*
 * Sets inventory gold and hp for Level. Gold is the sum of the first Level missions' rewards, so
 * the list needs at least Level entries.
 */
using UnityEngine;

public class SetPlayerData : MonoBehaviour
{
    [SerializeField] MissionManager missions;

    public int Level = 10;

    public void SetData()
    {
        // Example: Level 10 gives 90 + 300 = 390 hp.
        var hp = 90 + Level * 30;
        var gold = 0;
        var bullets = 100;

        for(int i = 0; i < Level; i++)
        {
            gold += missions.listMission[i].Gold;
        }

        InventoryHolder.Link.SetEditorData(gold, hp);

        MissionManager.Link.SetOpenMission(Level);
    }
}
