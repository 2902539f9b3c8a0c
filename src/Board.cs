/*
 * Keeps the duel board's layout hierarchy in step with lists of its content. A Board owns a
 * vertical layout group of rows, and each Row owns a horizontal layout group of monsters. Adding
 * an item records it in the list and reparents its transform under the owner's layout group at the
 * last sibling slot, so list order and on-screen order match. BoardWrapper is a serializable
 * bundle of scene references for both sides' name, level, timer, hand, deck, graveyard and button
 * UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class BoardWrapper
{
    public RawImage ownBackground;
    public RawImage enemyBackground;

    public Text ownNameLabel;
    public Text ownLevelLabel;
    public Image ownLevelBackground;
    public Text ownEloLabel;

    public Text enemyNameLabel;
    public Text enemyLevelLabel;
    public Image enemyLevelBackground;
    public Text enemyEloLabel;

    public GameObject row;
    public GameObject monster;
    public GameObject minion;
    public GameObject outline;
    public GameObject pairParticle;
    public GameObject pairHolder;
    public GeneralUnit OwnCreatureActivationPos;
    public GeneralUnit EnemyCreatureActivationPos;
    public RawImage pairGraphic;

    public Champion ownChampion;
    public Champion enemyChampion;

    public GameObject ownTimerContainer;
    public GameObject enemyTimerContainer;
    public Image ownTurnTimer;
    public Image ownClockTimer;
    public Image enemyTurnTimer;
    public Image enemyClockTimer;

    public HorizontalLayoutGroup ownHandHolderLeft;
    public HorizontalLayoutGroup ownHandHolderRight;
    public HorizontalLayoutGroup enemyHandHolderLeft;
    public HorizontalLayoutGroup enemyHandHolderRight;

    public GeneralUnit ownDeck;
    public Text ownDeckCount;
    public GeneralUnit enemyDeck;
    public Text enemyDeckCount;

    public GeneralUnit ownGraveyard;
    public GeneralUnit enemyGraveyard;

    public VerticalLayoutGroup rowHolder;

    public Button endTurn;
    public Button surrender;
    public Button selectCheck;
}




public class Board
{
    public Board(VerticalLayoutGroup layoutGroup)
    {
        LayoutGroup = layoutGroup;
    }


    public VerticalLayoutGroup LayoutGroup { get; private set; }
    public List<Row> Rows = new List<Row>();

    public void AddRow(Row row)
    {
        Rows.Add(row);
        // Reparenting is followed by resetting local position and scale, so the row sits at the
        // group's origin at unit scale whatever transform it had before; the layout group then
        // places it.
        row.LayoutGroup.transform.SetParent(LayoutGroup.transform);
        row.LayoutGroup.transform.localPosition = Vector3.zero;
        row.LayoutGroup.transform.localScale = Vector3.one;
        // Putting the row at sibling index Rows.Count - 1 keeps its place in the layout equal to
        // its index in Rows; for example, the third row added goes to index 2.
        row.LayoutGroup.transform.SetSiblingIndex(Rows.Count - 1);
    }

    public class Row
    {
        public Row(HorizontalLayoutGroup layoutGroup)
        {
            LayoutGroup = layoutGroup;
        }

        public HorizontalLayoutGroup LayoutGroup { get; private set; }
        public List<Monster> Monsters = new List<Monster>();

        public void AddMonster(Monster monster)
        {
            Monsters.Add(monster);
            // As with rows, the reset of local position and scale and the last sibling index keep
            // on-screen order equal to Monsters order.
            monster.transform.SetParent(LayoutGroup.transform);
            monster.transform.localPosition = Vector3.zero;
            monster.transform.localScale = Vector3.one;
            monster.transform.SetSiblingIndex(Monsters.Count - 1);
        }
    }
}
