/*
 * Turns a colon-separated stat string into text on an NGUI description label plus a row of count
 * labels with background sprites. Init strips spaces, clears what was shown before and reshapes
 * two special input forms. It then writes the localized key and an optional colored main value,
 * and hands every part after the second to a coroutine. The coroutine fills one count label and
 * one sprite per frame. The fields fl and dopData are scratch values that both Init and the
 * coroutine overwrite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;


public class ModuleIteractionLabelData : MonoBehaviour
{
    /// <summary>
    /// Color tags embedded in the label text: green marks a favorable value and red an unfavorable
    /// one.
    /// </summary>
    private const string greenString = "[55ff55]";
    private const string finishString = "[-]";
    private const string redString = "[ff5555]";
    [SerializeField]
    private UILabel DescritpionLabel;
    [SerializeField]
    private List<UILabel> countsLabel;
    [SerializeField]
    private List<UISprite> bgSprite;
    /// <summary>
    /// Init sets this to false, and Hide leaves it as it is.
    /// </summary>
    public bool IsFree = true;
    double fl;
    string[] dopData;
    
    /// <summary>
    /// Matches an optional minus sign, then an integer with no leading zeros, then an optional
    /// fraction that must end in a nonzero digit. Init anchors it to the whole part, so "-0.5"
    /// matches but "1.0" and "2.50" do not.
    /// </summary>
    private const string decimalRegEx = @"-?(([1-9]\d*)|0)(.0*[1-9](0*[1-9])*)?";

    private void HideAll() 
    {
        foreach ( var l in countsLabel )
        {
            l.gameObject.SetActive( false );
        }
        foreach ( var l in bgSprite )
        {
            l.gameObject.SetActive( false );
        }
        DescritpionLabel.text = string.Empty;
    }

    /// <summary>
    /// For these keys the value is a fraction: it is multiplied by 100 and gets a "%" suffix, so
    /// 0.15 shows as 15%.
    /// </summary>
    private bool isPercent( string key )
    {
        switch ( key )
        {
            case "DamagePercentage":
            case "CreationChance":
            case "DamageIncrease":
            case "RangeIncrease":
            case "AddOnCost":
            case "DamagePassed":
            case "TowerAtkSpeedBonus":
            case "SlowPercentage":
            case "DamagePercentBonusPerBuff":
            case "DisableChance":
            case "EnergyIncrease":
            case "BasePercent":
            case "TowerRangeBonus":
            case "LivesPerKill":
            case "CritChance":
            case "DamageMultiplier":
            case "CostDecreasePercentage":
            case "AOEPercentIncrease":
            case "EnergyOnKillBonus":
            case "AttackSpeedUp":
            case "TowerDamageBonus":
            case "StunChance":
            case "FearChance":
            case "RaiseChance":
                return true;
        }
        return false;
    }

    /// <summary>
    /// For these keys a lower value is favorable, so the color rule flips and negative values show
    /// green.
    /// </summary>
    private bool isInvert( string key )
    {
        switch ( key )
        {
            case "AddOnCost":
                return true;
        }
        return false;
    }

    private bool isGreen( string key )
    {
        switch ( key )
        {
            case "AddOnCost":
                return true;
        }
        return false;
    }

    public void Init( string dataTmp )
    {
        IsFree = false;
        // A fill still running from an earlier Init would write its old values into the slots.
        StopAllCoroutines();
        dataTmp = dataTmp.Replace( " ", string.Empty );
        HideAll();
        gameObject.SetActive( true );
        // With as many ':' as '|', there is no main value, so ":0" is inserted before the first
        // colon. For example, "Key:5|a" becomes "Key:0:5|a", which splits into Key, 0 and 5|a.
        if ( dataTmp.Count( f => f == ':' ) == dataTmp.Count( f => f == '|' ) && dataTmp.Contains( "|" ) )
        {
            dataTmp = dataTmp.Insert( dataTmp.IndexOf( ":" ), ":0" );
        }

        string[] data = dataTmp.Split( new []{":"}, StringSplitOptions.RemoveEmptyEntries );
        // Reshapes a lone level-up pair. ["|LevelUp|LevelUp", "3"] becomes ["|LevelUp|LevelUp",
        // "0", "3|LevelUp"], so the 3 goes to a count slot.
        if ( data.Length == 2 && data[ 0 ] == "|LevelUp|LevelUp" )
        {
            var list = new List<string>( data );
            list.Insert( 1, "0" );
            list[ 2 ] = list[ 2 ] + "|LevelUp";
            data = list.ToArray();
        }

        if ( data.Length > 0 )
        {
            // A key with no value is itself shown in green.
            DescritpionLabel.text = ( data.Length == 1 ? greenString : string.Empty )
                + I2.Loc.ScriptLocalization.Get( string.Format( "modules/{0}", data[ 0 ] ) );
        }
        if ( data.Length > 1 )
        {
            // Parts that fail the pattern, such as "1.0", take the else branch and are shown as
            // raw green text.
            if ( Regex.IsMatch( data[ 1 ], "^" + decimalRegEx + "$" ) )
            { 
                fl = Convert.ToDouble( data[ 1 ] );
                if ( isPercent( data[ 0 ] ) )
                    fl *= 100;

                bool green = fl >= 0;
                if ( isInvert( data[ 0 ] ) )
                {
                    green = !green;
                }
                // A zero main value is hidden when count parts follow, which covers the ":0"
                // inserted above.
                if ( fl != 0 || data.Length == 2 )
                    DescritpionLabel.text += ": "
                                         + ( green? greenString : redString )
                                         + fl + ( isPercent( data[ 0 ] ) ? "%" : " " );
            }
            else
            {
                DescritpionLabel.text += ": " + greenString + data[ 1 ];
            }
        }
        
        if ( data.Length > 2 )
        {
            StartCoroutine( InitCorotine( data ) );
        }
    }

    private IEnumerator InitCorotine( string[] data )
    {
        // Part i fills slot i - 2. The loop stops at the first part that has no free slot, no '|',
        // or does not split into exactly two pieces.
        for ( int i = 2; i < data.Length; i++ )
        {
            if ( i - 2 >= Math.Min( countsLabel.Count, bgSprite.Count ) ) break;
            if ( !data[ i ].Contains( "|" ) ) break;
            dopData = data[ i ].Split( new[] {"|"}, StringSplitOptions.RemoveEmptyEntries );
            if ( dopData.Length != 2 ) break;
            try
            {
                fl = Convert.ToDouble( dopData[ 0 ] );
                if ( isPercent( data[ 0 ] ) )
                    fl *= 100;

                // The inequality works as an exclusive or: a nonnegative amount is green unless
                // the key is inverted. Nonnegative amounts also get a "+" sign.
                countsLabel[ i - 2 ].text = ( ( fl >= 0 ) != isInvert( data[ 0 ] ) ? greenString : redString ) + ( fl >= 0 ? "+" : string.Empty )
                                            + fl + ( isPercent( data[ 0 ] ) ? "%" : " " );
                bgSprite[ i - 2 ].spriteName = dopData[ 1 ];
                countsLabel[ i - 2 ].gameObject.SetActive( true );
                bgSprite[ i - 2 ].gameObject.SetActive( true );
            }
            catch
            {
                countsLabel[ i - 2 ].text = ": [55ff55]" + dopData[ 0 ];
                bgSprite[ i - 2 ].spriteName = dopData[ 1 ];
                countsLabel[ i - 2 ].gameObject.SetActive( true );
                bgSprite[ i - 2 ].gameObject.SetActive( true );
            }
            // Spreads the slots over frames, one slot per frame.
            yield return null;
        }
    }

    private IEnumerator UpdateAnchorsCorotine()
    {
        foreach ( var label in countsLabel )
        {
            if(name == "modDataLabels_1")
                Debug.Log(name + " " + label.name + " is updating...");
            label.text += "1";
            yield return new WaitForSeconds(1);
        }

    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
