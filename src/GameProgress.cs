/*
 * Holds the best result for each level as a lazily created singleton, persisted to a binary file
 * under the persistent data path. Instance first tries Load and falls back to an empty object.
 * UpdateLevelProgress keeps one entry per level and replaces it only when the new result is
 * better; it then saves, clears the cached star total and checks achievements. The stars property
 * sums stars over all entries and caches the sum in _stars until the next change. GetStars counts
 * entries that reach a star threshold, optionally filtered by level or by hub group.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

namespace BugAcademy
{
    [Serializable]
    public class GameProgress
    {
        /// <summary>
        /// The leading slash is needed because the name is appended directly to persistentDataPath.
        /// </summary>
        const string fileName = "/gp.dat";
        static string filePath
        {
            get
            {
                return Application.persistentDataPath + fileName;
            }
        }

        /// <summary>
        /// Holds at most one entry per level id when filled through UpdateLevelProgress.
        /// </summary>
        List<LevelProgress> levelsProgress = new List<LevelProgress>();

        /// <summary>
        /// Cached star sum; null means it must be recomputed on the next read.
        /// </summary>
        int? _stars;

        public static GameProgress Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameProgress.Load();
                }
                // Load returns null when the file is missing or unreadable, so a fresh empty
                // progress is used.
                if (_instance == null)
                {
                    _instance = new GameProgress();
                }
                return _instance;
            }
        }
        private static GameProgress _instance;

        public LevelProgress GetLevelProgress(LevelScene.LevelID levelId)
        {
            // Linear search returning the first entry with the id, or null if the level was never
            // recorded.
            foreach (LevelProgress levelProgress in levelsProgress)
            {
                if (levelProgress.levelId == levelId)
                {
                    return levelProgress;
                }
            }
            return null;
        }

        public void UpdateLevelProgress(LevelProgress levelProgress)
        {
            // Null input is ignored, and the three Final levels are never recorded.
            if(levelProgress != null && levelProgress.levelId != LevelScene.LevelID.Final_Mosquitoes && levelProgress.levelId != LevelScene.LevelID.Final_Flies && levelProgress.levelId != LevelScene.LevelID.Final_Fireflies)
            {
                LevelProgress existingLevelProgress = GetLevelProgress(levelProgress.levelId);
                // LevelProgress.IsBetterThan decides; a result that is not better leaves the
                // stored entry and the file untouched.
                if (existingLevelProgress == null || levelProgress.IsBetterThan(existingLevelProgress))
                {
                    if (existingLevelProgress != null)
                    {
                        levelsProgress.Remove(existingLevelProgress);
                    }
                    levelsProgress.Add(levelProgress);
                    // Saves the singleton rather than this object; the two are the same when
                    // called through Instance.
                    GameProgress.Save(_instance);
                    // Invalidates the cached sum so the stars getter recomputes it.
                    _stars = null;
                }
                // Checked even when the result was not stored, so a worse replay can still grant
                // the level's achievement.
                if (levelProgress.steamAchievementPassed)
                {
                    SteamManager.SetAchievement(LevelScene.SteamAchievementIdForLevelId(levelProgress.levelId));
                }
                // Grants ACH_STARS_i when at least 29 recorded levels have i or more stars; e.g.
                // 29 levels with two stars each unlock ACH_STARS_1 and ACH_STARS_2.
                for (int i = 1; i <= 3; i++)
                {
                    if (GetStars(i) >= 29)
                    {
                        SteamManager.SetAchievement("ACH_STARS_" + i);
                    }
                }
            }
        }

        public int stars
        {
            get
            {
                if (allStarsCheat)
                {
                    return 99;
                }
                else
                {
                    // The nullable int lets zero be a valid cached value, so the sum is recomputed
                    // only after invalidation.
                    if (_stars == null)
                    {
                        _stars = 0;
                        foreach (LevelProgress levelProgress in levelsProgress)
                        {
                            _stars += levelProgress.stars;
                        }
                    }
                    return (int)_stars;
                }
            }
        }

        /// <summary>
        /// starsCount is a per-level minimum. LevelID.None counts all levels, a hub id counts the
        /// levels listed for that hub, and any other id counts only that level.
        /// </summary>
        public int GetStars(int starsCount, LevelScene.LevelID levelId = LevelScene.LevelID.None)
        {
            if (allStarsCheat)
            {
                return 99;
            }
            else
            {
                int count = 0;
                for (int i = 0; i < levelsProgress.Count; i++)
                {
                    // Example: entries with 3, 2 and 0 stars give GetStars(2) = 2 and GetStars(3)
                    // = 1.
                    if (levelsProgress[i].stars >= starsCount
                        && (levelId == LevelScene.LevelID.None
                        || levelId == levelsProgress[i].levelId
                        || (levelId == LevelScene.LevelID.Hub_Flies && (levelsProgress[i].levelId == LevelScene.LevelID.Fly_Castle1 || levelsProgress[i].levelId == LevelScene.LevelID.Fly_Cows || levelsProgress[i].levelId == LevelScene.LevelID.Fly_FridgeDelivery || levelsProgress[i].levelId == LevelScene.LevelID.Fly_Mushrooming || levelsProgress[i].levelId == LevelScene.LevelID.Fly_ThrowCows || levelsProgress[i].levelId == LevelScene.LevelID.Fly_Tower || levelsProgress[i].levelId == LevelScene.LevelID.Fly_Tutorial))
                        || (levelId == LevelScene.LevelID.Hub_Fireflies && (levelsProgress[i].levelId == LevelScene.LevelID.Firefly_Castle1 || levelsProgress[i].levelId == LevelScene.LevelID.Firefly_Haunted_Mansion || levelsProgress[i].levelId == LevelScene.LevelID.Firefly_Heist || levelsProgress[i].levelId == LevelScene.LevelID.Firefly_Mines || levelsProgress[i].levelId == LevelScene.LevelID.Firefly_SpaceDelivery || levelsProgress[i].levelId == LevelScene.LevelID.Firefly_Tower || levelsProgress[i].levelId == LevelScene.LevelID.Firefly_Tutorial))
                        || (levelId == LevelScene.LevelID.Hub_Mosquito && (levelsProgress[i].levelId == LevelScene.LevelID.Mosquito_Fire || levelsProgress[i].levelId == LevelScene.LevelID.Mosquito_Painting1 || levelsProgress[i].levelId == LevelScene.LevelID.Mosquito_Painting2 || levelsProgress[i].levelId == LevelScene.LevelID.Mosquito_Pizza || levelsProgress[i].levelId == LevelScene.LevelID.Mosquito_Race || levelsProgress[i].levelId == LevelScene.LevelID.Mosquito_Rocket || levelsProgress[i].levelId == LevelScene.LevelID.Mosquito_Tutorial))
                        || (levelId == LevelScene.LevelID.Hub_Bees && (levelsProgress[i].levelId == LevelScene.LevelID.Bee_CoverOps || levelsProgress[i].levelId == LevelScene.LevelID.Bee_Cows || levelsProgress[i].levelId == LevelScene.LevelID.Bee_CowShooting || levelsProgress[i].levelId == LevelScene.LevelID.Bee_SpaceBattle || levelsProgress[i].levelId == LevelScene.LevelID.Bee_SpaceCows || levelsProgress[i].levelId == LevelScene.LevelID.Bee_Tower || levelsProgress[i].levelId == LevelScene.LevelID.Bee_Tutorial))
                        || (levelId == LevelScene.LevelID.Hub_Swarm && (levelsProgress[i].levelId == LevelScene.LevelID.Swarm_Bees || levelsProgress[i].levelId == LevelScene.LevelID.Swarm_Fireflies || levelsProgress[i].levelId == LevelScene.LevelID.Swarm_Flies || levelsProgress[i].levelId == LevelScene.LevelID.Swarm_Mosquitoes))))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Setting the flag stores it and raises GameProgressChanged so listeners can refresh.
        /// </summary>
        public bool allStarsCheat { 
            get
            {
                return false;
            }
            set
            {
                _allStarsCheat = value;
                EventManager.instance.TriggerEvent(EventManager.EventId.GameProgressChanged);
            }
        }
        bool _allStarsCheat;

        public string starsString
        {
            get
            {
                return stars.ToString();
            }
        }

        public static void Save()
        {
            Save(_instance);
        }

        /// <summary>
        /// Writes the whole object graph with BinaryFormatter, so this class and LevelProgress must
        /// stay [Serializable]; a null argument writes nothing.
        /// </summary>
        public static void Save(GameProgress gameProgress)
        {
            if (gameProgress != null)
            {
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(filePath, FileMode.OpenOrCreate);
                bf.Serialize(file, gameProgress);
                file.Close();
            }
        }

        /// <summary>
        /// Any exception, including a missing file or a failed cast, is swallowed and reported as
        /// null.
        /// </summary>
        public static GameProgress Load()
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                using FileStream file = File.Open(filePath, FileMode.Open);
                GameProgress gp = (GameProgress)bf.Deserialize(file);
                // Cleared so the total is recomputed from the loaded entries rather than taken
                // from the stored cache.
                gp._stars = null;
                return gp;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces the singleton with empty progress and overwrites the save file.
        /// </summary>
        public static void Reset()
        {
            _instance = new GameProgress();
            GameProgress.Save(_instance);
        }
    }
}
