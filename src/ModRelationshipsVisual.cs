/*
 * Lays out a fixed pool of sprites in two grids, showing which module types combine well or badly
 * with a given one. Awake sizes the grid cells once from the widget width. SetRelationships first
 * returns every sprite to this object through HideAll. It then moves one sprite per relation into
 * the positive or negative grid and lays out both grids again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModRelationshipsVisual : MonoBehaviour
{
    [SerializeField] private UIGrid positiveModsGrid;
    [SerializeField] private UIGrid negativeModsGrid;
    [SerializeField] private List<UISprite> positiveSprites;
    [SerializeField] private List<UISprite> negativeSprites;
    [SerializeField] private UIWidget myWidget;

    private void Awake()
    {
        // This is integer division of the widget width by the sprite count, so a width of 500 with
        // 6 sprites gives 83; an empty sprite list divides by zero.
        positiveModsGrid.cellWidth = myWidget.width / positiveSprites.Count;
        negativeModsGrid.cellWidth = myWidget.width / negativeSprites.Count;
        positiveModsGrid.maxPerLine = positiveSprites.Count;
        negativeModsGrid.maxPerLine = negativeSprites.Count;

        // Only the positive cell width is tested, and it also sizes the negative sprites, so
        // negativeSprites must hold at least as many entries as positiveSprites.
        if (positiveModsGrid.cellWidth < 81)
        {
            for (int i = 0; i < positiveSprites.Count; i++)
            {
                positiveSprites[i].width = (int) positiveModsGrid.cellWidth;
                negativeSprites[i].width = (int) positiveModsGrid.cellWidth;
            }
        }
    }

    public void HideAll()
    {
        for (int i = 0; i < positiveSprites.Count; i++)
        {
            positiveSprites[i].gameObject.SetActive(false);
            negativeSprites[i].gameObject.SetActive(false);
            // Reparenting under this object takes the sprite out of both grids, so the next
            // Reposition lays out only the sprites placed in the current call.
            positiveSprites[i].transform.parent = transform;
            negativeSprites[i].transform.parent = transform;
        }
    }

    public void SetRelationships(List<MTrine<Type, Type, bool>> relations)
    {
        int positiveIndex = 0;
        int negativeIndex = 0;

        HideAll();

        foreach (var mTrine in relations)
        {
            if (mTrine.Third == true)
            {
                // Relations beyond the pool size are dropped; five positive relations with four
                // positive sprites show only the first four.
                if (positiveIndex < positiveSprites.Count)
                {
                    positiveSprites[positiveIndex].transform.parent = positiveModsGrid.transform;
                    // The icon is looked up by the Type's ToString text, which is its
                    // namespace-qualified name.
                    positiveSprites[positiveIndex].spriteName = mTrine.Second.ToString();
                    positiveSprites[positiveIndex].gameObject.SetActive(true);
                    positiveIndex++;
                }
            }
            else
            {
                if (negativeIndex < negativeSprites.Count)
                {
                    negativeSprites[negativeIndex].transform.parent = negativeModsGrid.transform;
                    negativeSprites[negativeIndex].spriteName = mTrine.Second.ToString();
                    negativeSprites[negativeIndex].gameObject.SetActive(true);
                    negativeIndex++;
                }

            }
        }
        positiveModsGrid.Reposition();
        negativeModsGrid.Reposition();
    }

}
