/*
 * Static skill helpers kept in PlayerPrefs. They store the active skill and a level per skill, and
 * read the level to pick an entry from the skill's DataItems. Levels past the last entry are
 * clamped to it, and an empty list gives 0. Duration, NextDuration and Factor read skills from
 * ScriptableObjectDatabase, while IsBlock, GetCost and NextFactor use MyAssetStaticManager.Link.
 */
using UnityEngine;

public static class SkillStaticData
{
    public static string ActivSkill = "activ_skill";
    private static string Duration_const = "Duration_const_";
    private static string Level_const = "Level_const_";

    private static float minDuration = 7;

    /// <summary>
    /// Returned by NextFactor when the asset manager is not loaded.
    /// </summary>
    private static float minFactor = 1;

    public static SkillType GetActivSkill()
    {
        // A skill that was never stored reads as 0 cast to SkillType.
        return (SkillType) PlayerPrefs.GetInt(ActivSkill, 0);
    }

    public static void SetActivSkill(SkillType type)
    {
        PlayerPrefs.SetInt(ActivSkill, (int)type);
        PlayerPrefs.Save();
    }

    public static bool IsBlock(SkillType type)
    {
        int missionCount = MissionManager.Link.GetCountMissionComplite();        
        // Locked while fewer missions are complete than the skill needs; with 3 needed and 2 done
        // it is still locked.
        return MyAssetStaticManager.Link.GetSkill(type).missionToOpen > missionCount; 
    }

    public static void LevelUp(SkillType type)
    {
        // Levels start at 0 under a key made from the prefix and the skill name, with no upper
        // bound set here; Save writes the change at once.
        PlayerPrefs.SetInt(Level_const + type.ToString(), GetLevel(type) + 1);
        PlayerPrefs.Save();
    }

    public static string GetSpriteName(SkillType type)
    {
        switch (type)
        {
            case SkillType.DubleDame: return string.Empty; 
            case SkillType.Energy: return string.Empty; 
            case SkillType.Stun: return string.Empty; 
            default: return string.Empty;           
        }
    } 

    public static int GetLevel(SkillType type)
    {
        return PlayerPrefs.GetInt(Level_const + type.ToString(), 0);
    }

  

    /// <summary>
    /// Uses the current level as an index, clamped to the last entry; with 3 entries, level 5 reads
    /// entry 2.
    /// </summary>
    public static float Duration(SkillType type)
    {
        int level = GetLevel(type);
        SkillData skill = ScriptableObjectDatabase.GetSkillByTypeS(type);
        if (skill.DataItems.Count == 0)
        {
            return 0;
        }
        else
        {
            return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Duration : skill.DataItems[level].Duration;
        }
    }

    /// <summary>
    /// Looks one level ahead with the same clamp, so at or past the last entry it equals Duration.
    /// </summary>
    public static float NextDuration(SkillType type)
    {
        int level = GetLevel(type) + 1;
        SkillData skill = ScriptableObjectDatabase.GetSkillByTypeS(type);
        if (skill.DataItems.Count == 0)
        {
            return 0;
        }
        else
        {
            return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Duration : skill.DataItems[level].Duration;
        }
    }



    /// <summary>
    /// Same lookup as Duration, but reads Factor.
    /// </summary>
    public static float Factor(SkillType type)
    {
        int level = GetLevel(type);
        SkillData skill = ScriptableObjectDatabase.GetSkillByTypeS(type);
        if (skill.DataItems.Count == 0)
        {
            return 0;
        }
        else
        {
            return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Factor : skill.DataItems[level].Factor;
        }
    }

    /// <summary>
    /// Cost of the entry at the current level, clamped the same way; 0 when the asset manager is
    /// missing or the skill has no entries.
    /// </summary>
    public static int GetCost(SkillType type)
    {
        int level = GetLevel(type);
        if (MyAssetStaticManager.Link == null)
        {
            return 0;
        }
        SkillData skill = MyAssetStaticManager.Link.GetSkill(type);        
        if (skill.DataItems.Count == 0)
        {
            return 0;
        }
        else
        {
            return level >= skill.DataItems.Count? skill.DataItems[skill.DataItems.Count - 1].Cost : skill.DataItems[level].Cost;
        }
        
    }

    /// <summary>
    /// One level ahead like NextDuration. It returns minFactor without an asset manager but 0 for a
    /// skill with no entries.
    /// </summary>
    public static float NextFactor(SkillType type)
    {
        int level = GetLevel(type) + 1;
        if (MyAssetStaticManager.Link == null)
        {
            return minFactor;
        }
        SkillData skill = MyAssetStaticManager.Link.GetSkill(type);
        if (skill.DataItems.Count == 0)
        {
            return 0;
        }
        else
        {
            return level >= skill.DataItems.Count ? skill.DataItems[skill.DataItems.Count - 1].Factor : skill.DataItems[level].Factor;
        }
    }    
}
