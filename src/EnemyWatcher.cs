/*
 * Decides when a level ends by counting living enemies and collected souls. Spawn events add one
 * for each UnitBase, and death or unspawn events take one away; reaching zero broadcasts
 * wave_is_clear. The Watcher reports units, and each unit still carrying a soul adds one to
 * SoulCollect. Once the last wave is flagged, or whenever a soul is collected, CheckGameResult may
 * broadcast end_game_event once with MaxSoul and the souls left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class EnemyWatcher : MonoBehaviour
{
    [SerializeField]
    private Watcher watcher;
    [SerializeField]
    private int SoulCollect = 0;

    private int unitsSpawnCoun = 0;
    private bool waveComplite;
    private bool gameEnd = false;
    /// <summary>
    /// Starts at 10 until set_max_soul replaces it; each add_extra_soul raises it by one.
    /// </summary>
    private int MaxSoul = 10;

    private void Awake()
    {
        if (watcher == null)
        {
            watcher = GetComponent<Watcher>();
        }
        if (watcher != null)
        {
            watcher.UnitsUpdated += UnitsUpdated;
        }
        Messenger<int>.AddListener("set_max_soul", SetMaxSoul);
        Messenger.AddListener("add_extra_soul", AddExtraSoul);
        Messenger<int, bool>.AddListener("new_wave_complite", NewWaveComplite);

        Messenger<UnitBase>.AddListener("Object_Die_End", UnitDieStart);
        Messenger<UnitBase>.AddListener("UnspawnEnd", UnitDieStart);
        Messenger<IBaseInfo>.AddListener("Object_Spawn_End", UnitSpawnEnd);
    }

    private void SetMaxSoul(int max)
    {
        MaxSoul = max;
    }

    private void AddExtraSoul()
    {
        MaxSoul++;
    }

    public void OnDestroy()
    {
        if (watcher != null)
        {
            watcher.UnitsUpdated -= UnitsUpdated;
        }
        Messenger<int>.RemoveListener("set_max_soul", SetMaxSoul);
        Messenger.RemoveListener("add_extra_soul", AddExtraSoul);
        Messenger<int, bool>.RemoveListener("new_wave_complite", NewWaveComplite);
        Messenger<UnitBase>.RemoveListener("Object_Die_End", UnitDieStart);
        Messenger<UnitBase>.RemoveListener("UnspawnEnd", UnitDieStart);
        Messenger<IBaseInfo>.RemoveListener("Object_Spawn_End", UnitSpawnEnd);
    }

    private void NewWaveComplite(int level, bool lastWave)
    {
        // Only the last-wave flag is kept; the level number is ignored.
        waveComplite = lastWave;

    }

    private void UnitSpawnEnd(IBaseInfo info)
    {
        var unit = info as UnitBase;
        // After the game ends, no more spawns are counted; units that are not UnitBase are never
        // counted.
        if (!gameEnd)
        {
            if (unit != null)
            {
                unitsSpawnCoun++;
            }
        }
    }

    private void UnitDieStart(UnitBase unit)
    {
        if (unit == null)
        {
            return;
        }
        if (gameEnd)
        {
            return;
        }
        if (unit != null)
        {
            unitsSpawnCoun--;
        }
        // The count can go below zero, and the <= check still treats that as clear. A broadcast
        // happens on every death that leaves the count at or below zero.
        if (unitsSpawnCoun <= 0)
        {
            Messenger.Broadcast("wave_is_clear");
        }
        if (waveComplite)
        {
            CheckGameResult();
        }
    }

    private void CheckGameResult()
    {
        if (gameEnd)
        {
            return;
        }
        // Loss case: the event reports 0 left. gameEnd is set first, as for a win, so it is
        // reported once.
        if (MaxSoul <= SoulCollect)
        {
            gameEnd = true;
            Messenger<int, int>.Broadcast("end_game_event", MaxSoul, 0);
        }
        else if ((unitsSpawnCoun <= 0) && waveComplite )
        {
            gameEnd = true;
            Messenger<int, int>.Broadcast("end_game_event", MaxSoul, (MaxSoul - SoulCollect));
        }
    }

    /// <summary>
    /// The parameter shadows the field. Iterating a copy means changes to watcher.units during the
    /// loop do not break it. Clearing HaveSoul stops one unit from being counted twice, and
    /// clearing the list afterwards means each report is handled once.
    /// </summary>
    private void UnitsUpdated(Watcher watcher)
    {
        try
        {
            foreach (var unit in new List<IBaseControl>(watcher.units))
            {
                var unitB = unit as UnitBase;
                if ((unitB != null) && (unitB.HaveSoul))
                {
                    SoulCollect++;
                    unitB.HaveSoul = false;
                    Messenger.Broadcast("SoulLost");
                    UpdateSouls();
                }

                if (unitB != null && unitB.IsExitMove == true)
                {
                    unitB.DieOnReachedTheExit();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex);
        }
        if ((watcher != null) && (watcher.units != null))
        {
            watcher.units.Clear();
        }
    }

    /// <summary>
    /// A soul can trigger the loss check before the last wave is flagged.
    /// </summary>
    void UpdateSouls()
    {
        CheckGameResult();

    }

}
