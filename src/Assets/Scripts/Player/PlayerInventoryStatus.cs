/*
 * Keeps the player's consumables, a match count, lucky charm pieces and completed charms, and a
 * holyLaternAvailable flag, as serializable nested objects set in the inspector. The match and
 * charm objects are saved and loaded through SaveGameFree's Saver under separate file names;
 * SavePlayerInventoryData does not write the lantern flag. Other code changes the counts through
 * the nested methods, then calls SavePlayerInventoryData to write them.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using SaveGameFree;
using UnityEngine.UI;

[AddComponentMenu("Project/Player/Player Inventory Script")]
public class PlayerInventoryStatus : MonoBehaviour 
{
	[System.Serializable]
	public class MatcheClass
    {
        /// <summary>
        /// An in-memory snapshot that RestoreState copies back. It is separate from the file that
        /// Saver writes.
        /// </summary>
        private int savedMatchesState;
        public int availableMatches = 5;

        void Awake()
        {
            savedMatchesState = availableMatches;
        }

        /// <summary>
        /// Spends one match and returns true. At zero it returns false and leaves the count alone,
        /// so this call never drives the count negative.
        /// </summary>
        public bool useMatche()
        {
            if (availableMatches > 0)
            {
                availableMatches--;
                return true;
            }

            return false;
        }

        public void AddMatche(int quantity)
        {
            availableMatches += quantity;
        }

        /// <summary>
        /// All or nothing: with 3 matches, MinusMatche(5) changes nothing, while MinusMatche(3)
        /// leaves 0.
        /// </summary>
        public void MinusMatche(int quantity)
        {
            if(availableMatches >= quantity)
            {
                availableMatches -= quantity;
            }
        }

        /// <summary>
        /// SaveState and RestoreState touch only the in-memory snapshot. Writing to disk goes
        /// through SavePlayerInventoryData.
        /// </summary>
        public void SaveState()
        {
            savedMatchesState = availableMatches;
        }

        public void RestoreState()
        {
            availableMatches = savedMatchesState;
        }
    }

    [System.Serializable]
    public class HolyLaternClass
    {
        public bool holyLaternAvailable;
    }

    [System.Serializable]
    public class LuckyCharm
    {
        [Header("Data")]
        public int completedCharm;
        public int pieceFound;

        public int totalPieceRequiredToBecomeCharm = 5;

        /// <summary>
        /// Each piece may complete a charm. With the default of 5 required, the fifth call resets
        /// pieceFound to 0 and adds one completed charm.
        /// </summary>
        public void AddPiece()
        {
            pieceFound++;
            CheckIsCompleteCollect();
        }

        void CheckIsCompleteCollect()
        {
            if (pieceFound == totalPieceRequiredToBecomeCharm)
            {
                pieceFound = 0;
                IncreaseCharm();
            }

        }

        public void IncreaseCharm()
        {
            completedCharm++;
        }

        public bool UseCharm()
        {
            if(completedCharm >= 1 )
            {
                completedCharm--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when exactly one charm is completed. Zero, two or more completed charms give
        /// false.
        /// </summary>
        public bool CharmFull()
        {
            return completedCharm == 1 ? true : false;
        }
    }

    public MatcheClass matcheClass;
    public LuckyCharm luckyCharm;
    public HolyLaternClass holyLatern;

    private string playerMatcheFileName = "playerMatche";
    private string playerLuckyCharmFileName = "playerLuckyCharm";

    /// <summary>
    /// Demo games skip saving entirely, and Saver is initialized once for the whole game. The mode
    /// is read from PlayerPrefs under the name of the GameMode enum member. A new game writes the
    /// inspector defaults so that a later load finds files. Any other mode replaces both inspector
    /// objects with the saved copies.
    /// </summary>
    void Awake()
    {
        if (GameManager.GMSelf.demoGame) return;
        if (!Saver.Initialized)
        {
            Saver.Initialize(FormatType.Binary, PathType.PersistentDataPath);
        }

        //check game mode
        if(PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.New)
        {
            SavePlayerInventoryData();
        }
        else
        {
            RestorePlayerInventoryData();
        }
    }

    public void SavePlayerInventoryData()
    {
        Saver.Save(matcheClass, playerMatcheFileName);
        Saver.Save(luckyCharm, playerLuckyCharmFileName);
    }

    public void RestorePlayerInventoryData()
    {
        matcheClass = Saver.Load<PlayerInventoryStatus.MatcheClass>(playerMatcheFileName);
        luckyCharm = Saver.Load<PlayerInventoryStatus.LuckyCharm>(playerLuckyCharmFileName);
    }


}
