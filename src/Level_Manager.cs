/*
 * Builds an endless track along the z axis from pooled prefab copies: at start it instantiates
 * every level, obstacle and peace chunk and hides them, and later re-enables them one at a time at
 * a z cursor that each placed level or peace chunk pushes forward. Each chunk type carries a slice
 * [rangeA, rangeB) of 0 to 100, and a roll of Random.value * 100 picks the chunk whose slice holds
 * it; the picked slice is then shared out among the others so repeats get less likely. Placing a
 * level chunk also places one obstacle at one of its spawn points and counts toward the next
 * stage, which may lay a run of peace chunks between entry and exit markers. Separately, it blends
 * two shared materials toward a chosen color set over colorLerpTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level_Manager : MonoBehaviour {
    
    [Header ("References")]
    public Ui_Manager ui_Manager;

    [Header ("Level Stages")]
    public LevelStage[] LevelStages;

    [Header ("Piece Chunks")]
    public PeaceChunkValues[] PeaceChunksValues;

    [Header ("Colors Set Up")]
    public ColorValue[] ColorValues;
    /// <summary>
    /// Color set blended in by LerpPeaceColor instead of one taken from ColorValues.
    /// </summary>
    public ColorValue PeaceColorValue;
    /// <summary>
    /// Marker moved to 30 units past the cursor when a peace run begins; see PeaceAreaSetUp.
    /// </summary>
    public GameObject PeaceAreaEnter;
    public GameObject PeaceAreaExit;
    public float colorLerpTime;
    /// <summary>
    /// Index into ColorValues applied directly in Awake; it also seeds previousIndex so
    /// SetIndexColor will not hand it out again first.
    /// </summary>
    public int startColor;
    /// <summary>
    /// Last color index returned by SetIndexColor, used to keep two picks in a row from matching.
    /// </summary>
    public int previousIndex;

    [Header ("Materials")]
    public Material groundMaterial;
    public Material steelMaterial;

    [Header ("Values")]
    public float levelChunkSize;
    /// <summary>
    /// Distance the z cursor advances per peace chunk.
    /// </summary>
    public float peaceChunkSize;
    [Range (0f, 1f)]
    public float consumableProbability;
    [Range (0f, 1f)]
    public float consumablePeaceProbability;
    /// <summary>
    /// Shared placement cursor: level and peace chunks are both put at its z and then push it
    /// forward, so the two kinds follow each other without overlap. Starts at z 50 in Awake and on
    /// each reset.
    /// </summary>
    Vector3 LevelChunkPosition;

    // storing consumables to hide through ui when needed.
    [HideInInspector]
    public List<GameObject> Consumables = new List<GameObject> ();

    /// <summary>
    /// Level chunk activations since the last stage change or reset; CheckToSetLevelStage compares
    /// it with the stage's ChunksForNextStage and, in the last stage, tests it modulo 10.
    /// </summary>
    int activationCounter { get; set; }
    /// <summary>
    /// Index into LevelStages that every activation and possibility method reads; it only rises, up
    /// to LevelStages.Length - 1, until a reset.
    /// </summary>
    int currentStage { get; set; }

    void Awake () {

        // setting up initial values
        LevelChunkPosition = new Vector3 (0f, 0f, 50f);

        // setting up initial color
        previousIndex = startColor;
        // SetColor changes the shared material, so every renderer using it takes the new color at
        // once.
        groundMaterial.SetColor ("_Color", ColorValues[startColor].floorColor);
        steelMaterial.SetColor ("_Color", ColorValues[startColor].steelColor);

        // initial reset
        CurrentStageReset ();

        // initializing chunks
        LevelChunksInitialize ();
        ObstaclesChunksInitialize ();
        DisableAllLevelChunks ();
        DisableAllObstaclesChunks ();
        PeaceChunksInitialize ();
        DisableAllPeaceChunks ();
    }

    #region Level Chunks

    /// <summary>
    /// Replaces each stage's LevelChunksValues[i].Chunk prefab reference with one live copy under a
    /// per-stage parent, so each level chunk exists once and can be on screen only once at a time.
    /// Slices start equal: with 4 chunks they are [0,25), [25,50), [50,75), [75,100).
    /// </summary>
    public void LevelChunksInitialize () {

        for (int s = 0; s < LevelStages.Length; s++) {

            float rangeA = 0f;
            float rangeB = 0f;
            float rangeLenght = 100f / LevelStages[s].LevelChunksValues.Length;

            GameObject ChunksParent = new GameObject ();
            ChunksParent.name = LevelStages[s].Name + " Level Chunks";

            for (int i = 0; i < LevelStages[s].LevelChunksValues.Length; i++) {

                GameObject tempChunk = Instantiate (LevelStages[s].LevelChunksValues[i].Chunk);
                tempChunk.name = LevelStages[s].LevelChunksValues[i].Chunk.name;
                tempChunk.transform.parent = ChunksParent.transform;

                rangeA = rangeB;
                rangeB += rangeLenght;

                LevelStages[s].LevelChunksValues[i].Chunk = tempChunk;
                // GetComponentsInChildren includes the first child's own Transform at index 0, so
                // index 1 is the first transform below it.
                LevelStages[s].LevelChunksValues[i].SpawnPoints = tempChunk.transform.GetChild (0).GetComponentsInChildren<Transform> ();
                LevelStages[s].LevelChunksValues[i].rangeA = rangeA;
                LevelStages[s].LevelChunksValues[i].rangeB = rangeB;
            }
        }
    }

    /// <summary>
    /// Lays three level chunks, each with its obstacle, at the cursor; each call also counts toward
    /// the stage counter.
    /// </summary>
    public void DeFaultLevelChunks () {
        for (int i = 0; i < 3; i++) {
            LevelChunkActivation ();
        }
    }

    public void DisableAllLevelChunks () {

        for (int s = 0; s < LevelStages.Length; s++) {
            for (int i = 0; i < LevelStages[s].LevelChunksValues.Length; i++) {
                LevelStages[s].LevelChunksValues[i].Chunk.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Rolls 0 to 100 and walks the current stage's slices for the one holding the roll. If that
    /// chunk is free it is placed at the cursor, one obstacle goes to its spawn point 1, and its
    /// slice is taken away by ReEvaluateLevelPossibilities. If no slice matches, or the matched
    /// chunk is already showing, the slices go back to equal and FirstLevelChunk places the first
    /// free chunk in array order instead. Either way the activation is counted.
    /// </summary>
    public void LevelChunkActivation () {

        // Random.value can return exactly 1, giving 100, which no half-open slice contains; that
        // roll takes the fallback path.
        float randomValue = Random.value * 100;
        int target = -1;
        bool activated = false;

        // getting target
        for (int i = 0; i < LevelStages[currentStage].LevelChunksValues.Length; i++) {
            if (randomValue >= LevelStages[currentStage].LevelChunksValues[i].rangeA && randomValue < LevelStages[currentStage].LevelChunksValues[i].rangeB) {
                target = i;
                break;
            }
        }

        if (target != -1 && !LevelStages[currentStage].LevelChunksValues[target].Chunk.activeInHierarchy) {
            SetActiveLevelChunk (LevelStages[currentStage].LevelChunksValues[target].Chunk, levelChunkSize);

            // spawning obstacles
            for (int z = 1; z < 2; z++) {
                ObstacleChunkActivation (LevelStages[currentStage].LevelChunksValues[target].SpawnPoints[z].transform.position.z, LevelStages[currentStage].LevelChunksValues[target].randomSpawnOffset);
            }

            ReEvaluateLevelPossibilities (target);
            activated = true;
        }

        // if we couldn't find an object to set, try again
        if (!activated) {
            ResetLevelPossibilities ();
            FirstLevelChunk ();
        }

        // check to change stage
        activationCounter++;
        // Checked after every attempt, even when no free chunk existed and nothing was placed.
        CheckToSetLevelStage ();

    }

    /// <summary>
    /// Fallback that places the lowest-indexed inactive level chunk of the current stage and its
    /// obstacle, without touching the slices; if every chunk is active it places nothing.
    /// </summary>
    void FirstLevelChunk () {
        for (int i = 0; i < LevelStages[currentStage].LevelChunksValues.Length; i++) {
            bool found = false;
            if (!LevelStages[currentStage].LevelChunksValues[i].Chunk.activeInHierarchy) {
                SetActiveLevelChunk (LevelStages[currentStage].LevelChunksValues[i].Chunk, levelChunkSize);

                // spawning obstacles
                for (int z = 1; z < 2; z++) {
                    ObstacleChunkActivation (LevelStages[currentStage].LevelChunksValues[i].SpawnPoints[z].transform.position.z, LevelStages[currentStage].LevelChunksValues[i].randomSpawnOffset);
                }

                found = true;
                break;
            }
            if (found) {
                break;
            }
        }
    }

    /// <summary>
    /// Puts the chunk at the cursor, shows it, then advances the cursor by size so the next chunk
    /// starts where this one ends.
    /// </summary>
    void SetActiveLevelChunk (GameObject go, float size) {
        go.transform.position = LevelChunkPosition;
        go.SetActive (true);
        LevelChunkPosition.z += size;
    }

    /// <summary>
    /// Takes away the chosen chunk's slice and splits its width evenly among the other chunks,
    /// rebuilding contiguous slices in array order. Example with 4 chunks of 25 and target 1:
    /// newScaling = 25 / 3 ≈ 8.33, so chunk 0 gets [0, 33.33), 2 gets [33.33, 66.67), 3 gets
    /// [66.67, 100) and 1 gets nothing. If 0 is chosen next, its 33.33 splits into 11.11 each and
    /// chunk 1 returns with [0, 11.11).
    /// </summary>
    public void ReEvaluateLevelPossibilities (int target) {

        float lenght = LevelStages[currentStage].LevelChunksValues[target].rangeB - LevelStages[currentStage].LevelChunksValues[target].rangeA;
        float newScaling = lenght / (LevelStages[currentStage].LevelChunksValues.Length - 1);

        // Zeroed before the loop so a later pass reads this chunk's width as 0 and gives it only
        // its share of that redistribution.
        LevelStages[currentStage].LevelChunksValues[target].rangeA = 0f;
        LevelStages[currentStage].LevelChunksValues[target].rangeB = 0f;

        float tempA = 0f;
        float tempB = 0f;

        for (int i = 0; i < LevelStages[currentStage].LevelChunksValues.Length; i++) {
            if (i == target) {
                continue;
            }

            lenght = LevelStages[currentStage].LevelChunksValues[i].rangeB - LevelStages[currentStage].LevelChunksValues[i].rangeA;

            tempA = tempB;
            tempB += lenght + newScaling;

            LevelStages[currentStage].LevelChunksValues[i].rangeA = tempA;
            LevelStages[currentStage].LevelChunksValues[i].rangeB = tempB;
        }
    }

    /// <summary>
    /// Lays equal-width slices back down from 0 in array order for the current stage only; other
    /// stages keep their shifted slices.
    /// </summary>
    void ResetLevelPossibilities () {

        float tempA = 0f;
        float tempB = 0f;
        float rangeLenght = 100 / LevelStages[currentStage].LevelChunksValues.Length;

        for (int i = 0; i < LevelStages[currentStage].LevelChunksValues.Length; i++) {

            tempA = tempB;
            tempB += rangeLenght;

            LevelStages[currentStage].LevelChunksValues[i].rangeA = tempA;
            LevelStages[currentStage].LevelChunksValues[i].rangeB = tempB;
        }
    }

    #endregion Level Chunks

    #region Obstacle Chunks
    /// <summary>
    /// Unlike level chunks, each obstacle type gets a pool of chunkNumber copies under its own
    /// parent, so one obstacle type can be on screen several times at once. Each copy's first child
    /// is stored as its consumable, and slices start equal per stage as with level chunks.
    /// </summary>
    public void ObstaclesChunksInitialize () {

        for (int s = 0; s < LevelStages.Length; s++) {

            float rangeA = 0f;
            float rangeB = 0f;
            float rangeLenght = 100f / LevelStages[s].ObstaclesChunksValues.Length;

            GameObject ChunksParent = new GameObject ();
            ChunksParent.name = LevelStages[s].Name + " Obstacles";

            for (int i = 0; i < LevelStages[s].ObstaclesChunksValues.Length; i++) {

                GameObject chunkParent = new GameObject ();
                chunkParent.name = "Parent " + LevelStages[s].ObstaclesChunksValues[i].Chunk.name;
                chunkParent.transform.parent = ChunksParent.transform;

                int counter = LevelStages[s].ObstaclesChunksValues[i].chunkNumber;
                LevelStages[s].ObstaclesChunksValues[i].ChunksValues = new ChunkValues[counter];

                for (int j = 0; j < LevelStages[s].ObstaclesChunksValues[i].ChunksValues.Length; j++) {

                    GameObject tempChunk = Instantiate (LevelStages[s].ObstaclesChunksValues[i].Chunk);
                    tempChunk.name = LevelStages[s].ObstaclesChunksValues[i].Chunk.name;
                    tempChunk.transform.parent = chunkParent.transform;

                    ChunkValues tempValues = new ChunkValues ();

                    tempValues.Chunk = tempChunk;
                    tempValues.Consumable = tempChunk.transform.GetChild (0).gameObject;

                    LevelStages[s].ObstaclesChunksValues[i].ChunksValues[j] = tempValues;
                }

                rangeA = rangeB;
                rangeB += rangeLenght;

                LevelStages[s].ObstaclesChunksValues[i].rangeA = rangeA;
                LevelStages[s].ObstaclesChunksValues[i].rangeB = rangeB;
            }
        }
    }

    public void DisableAllObstaclesChunks () {

        for (int s = 0; s < LevelStages.Length; s++) {
            for (int i = 0; i < LevelStages[s].ObstaclesChunksValues.Length; i++) {
                for (int j = 0; j < LevelStages[s].ObstaclesChunksValues[i].ChunksValues.Length; j++) {
                    LevelStages[s].ObstaclesChunksValues[i].ChunksValues[j].Chunk.SetActive (false);
                }
            }
        }
    }

    /// <summary>
    /// Called with the z of a level chunk's spawn point and that chunk's randomSpawnOffset. Picks
    /// an obstacle type by slice, then the first inactive copy in its pool; only a successful pick
    /// shifts the slices. If the roll misses every slice or that pool is fully in use, the slices
    /// reset and FirstObstacleChunk takes the first free copy of any type.
    /// </summary>
    public void ObstacleChunkActivation (float posZ, float random) {

        float randomValue = Random.value * 100;
        int target = -1;
        bool activated = false;

        // getting target
        for (int i = 0; i < LevelStages[currentStage].ObstaclesChunksValues.Length; i++) {
            if (randomValue >= LevelStages[currentStage].ObstaclesChunksValues[i].rangeA && randomValue < LevelStages[currentStage].ObstaclesChunksValues[i].rangeB) {
                target = i;
                break;
            }
        }

        if (target != -1) {
            for (int i = 0; i < LevelStages[currentStage].ObstaclesChunksValues[target].ChunksValues.Length; i++) {
                if (!LevelStages[currentStage].ObstaclesChunksValues[target].ChunksValues[i].Chunk.activeInHierarchy) {
                    SetActiveObstacleChunk (LevelStages[currentStage].ObstaclesChunksValues[target].ChunksValues[i].Chunk, LevelStages[currentStage].ObstaclesChunksValues[target].ChunksValues[i].Consumable, posZ, random);
                    ReEvaluateObstaclePossibilities (target);
                    activated = true;
                }
                if (activated) {
                    break;
                }
            }
        }

        // if we couldn't find an object to set, try again
        if (!activated) {
            ResetObstaclePossibilities ();
            FirstObstacleChunk (posZ, random);
        }
    }

    /// <summary>
    /// Scans types in order and copies in order for the first inactive one; places nothing if every
    /// copy of every type is active.
    /// </summary>
    void FirstObstacleChunk (float posZ, float random) {
        for (int k = 0; k < LevelStages[currentStage].ObstaclesChunksValues.Length; k++) {
            bool found = false;

            for (int l = 0; l < LevelStages[currentStage].ObstaclesChunksValues[k].ChunksValues.Length; l++) {
                if (!LevelStages[currentStage].ObstaclesChunksValues[k].ChunksValues[l].Chunk.activeInHierarchy) {
                    SetActiveObstacleChunk (LevelStages[currentStage].ObstaclesChunksValues[k].ChunksValues[l].Chunk, LevelStages[currentStage].ObstaclesChunksValues[k].ChunksValues[l].Consumable, posZ, random);
                    found = true;
                    break;
                }
                if (found) {
                    break;
                }
            }
            if (found) {
                break;
            }
        }
    }

    /// <summary>
    /// Centers the obstacle on x and y 0 at posZ shifted by up to random either way; posZ 120 and
    /// random 5 give a z from 115 to 125. Obstacles do not move the cursor.
    /// </summary>
    void SetActiveObstacleChunk (GameObject chunk, GameObject consumable, float posZ, float random) {

        Vector3 targetPosition = new Vector3 (0f, 0f, posZ);
        targetPosition.z += Random.Range (-random, random);

        chunk.transform.position = targetPosition;
        chunk.SetActive (true);
        // Hidden first so a consumable left on from an earlier use of this pooled copy does not
        // carry over; then shown with chance consumableProbability, so 0.3 shows it on about 3 of
        // 10 placements.
        consumable.SetActive (false);
        if (Random.value < consumableProbability) {
            consumable.SetActive (true);
        }
    }

    /// <summary>
    /// Same redistribution as ReEvaluateLevelPossibilities, over the current stage's obstacle
    /// types.
    /// </summary>
    public void ReEvaluateObstaclePossibilities (int target) {

        float lenght = LevelStages[currentStage].ObstaclesChunksValues[target].rangeB - LevelStages[currentStage].ObstaclesChunksValues[target].rangeA;
        float newScaling = lenght / (LevelStages[currentStage].ObstaclesChunksValues.Length - 1);

        LevelStages[currentStage].ObstaclesChunksValues[target].rangeA = 0f;
        LevelStages[currentStage].ObstaclesChunksValues[target].rangeB = 0f;

        float tempA = 0f;
        float tempB = 0f;

        for (int i = 0; i < LevelStages[currentStage].ObstaclesChunksValues.Length; i++) {
            if (i == target) {
                continue;
            }

            lenght = LevelStages[currentStage].ObstaclesChunksValues[i].rangeB - LevelStages[currentStage].ObstaclesChunksValues[i].rangeA;

            tempA = tempB;
            tempB += lenght + newScaling;

            LevelStages[currentStage].ObstaclesChunksValues[i].rangeA = tempA;
            LevelStages[currentStage].ObstaclesChunksValues[i].rangeB = tempB;
        }
    }

    /// <summary>
    /// Equal slices again for the current stage's obstacle types.
    /// </summary>
    void ResetObstaclePossibilities () {

        float tempA = 0f;
        float tempB = 0f;
        float rangeLenght = 100 / LevelStages[currentStage].ObstaclesChunksValues.Length;

        for (int i = 0; i < LevelStages[currentStage].ObstaclesChunksValues.Length; i++) {

            tempA = tempB;
            tempB += rangeLenght;

            LevelStages[currentStage].ObstaclesChunksValues[i].rangeA = tempA;
            LevelStages[currentStage].ObstaclesChunksValues[i].rangeB = tempB;
        }
    }

    #endregion Obstacle Chunks

    #region Peace Chunks

    /// <summary>
    /// Builds pools of peace chunks the same way as obstacles, but from one list shared by all
    /// stages rather than one per stage.
    /// </summary>
    public void PeaceChunksInitialize () {

        float rangeA = 0f;
        float rangeB = 0f;
        float rangeLenght = 100f / PeaceChunksValues.Length;

        GameObject ChunksParent = new GameObject ();
        ChunksParent.name = "Peace Chunks Parent";

        for (int i = 0; i < PeaceChunksValues.Length; i++) {

            GameObject chunkParent = new GameObject ();
            chunkParent.name = "Parent " + PeaceChunksValues[i].Chunk.name;
            chunkParent.transform.parent = ChunksParent.transform;

            int counter = PeaceChunksValues[i].chunkNumber;
            PeaceChunksValues[i].ChunksValues = new ChunkValues[counter];

            for (int j = 0; j < PeaceChunksValues[i].ChunksValues.Length; j++) {

                GameObject tempChunk = Instantiate (PeaceChunksValues[i].Chunk);
                tempChunk.name = PeaceChunksValues[i].Chunk.name;
                tempChunk.transform.parent = chunkParent.transform;

                ChunkValues tempValues = new ChunkValues ();

                tempValues.Chunk = tempChunk;
                tempValues.Consumable = tempChunk.transform.GetChild (0).gameObject;

                PeaceChunksValues[i].ChunksValues[j] = tempValues;
            }

            rangeA = rangeB;
            rangeB += rangeLenght;

            PeaceChunksValues[i].rangeA = rangeA;
            PeaceChunksValues[i].rangeB = rangeB;
        }
    }

    public void DisableAllPeaceChunks () {

        for (int i = 0; i < PeaceChunksValues.Length; i++) {
            for (int j = 0; j < PeaceChunksValues[i].ChunksValues.Length; j++) {
                PeaceChunksValues[i].ChunksValues[j].Chunk.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Same pick, fallback and slice shifting as for obstacles, but over PeaceChunksValues, and the
    /// chunk goes to the shared cursor instead of a given z.
    /// </summary>
    public void PeaceChunkActivation () {

        float randomValue = Random.value * 100;
        int target = -1;
        bool activated = false;

        // getting target
        for (int i = 0; i < PeaceChunksValues.Length; i++) {
            if (randomValue >= PeaceChunksValues[i].rangeA && randomValue < PeaceChunksValues[i].rangeB) {
                target = i;
                break;
            }
        }

        if (target != -1) {
            for (int i = 0; i < PeaceChunksValues[target].ChunksValues.Length; i++) {
                if (!PeaceChunksValues[target].ChunksValues[i].Chunk.activeInHierarchy) {
                    SetPeaceChunk (PeaceChunksValues[target].ChunksValues[i].Chunk, PeaceChunksValues[target].ChunksValues[i].Consumable);
                    ReEvaluatePeacePossibilities (target);
                    activated = true;
                }
                if (activated) {
                    break;
                }
            }
        }

        // if we couldn't find an object to set, try again
        if (!activated) {
            ResetPeacePossibilities ();
            FirstPeaceChunk ();
        }
    }

    void FirstPeaceChunk () {
        for (int k = 0; k < PeaceChunksValues.Length; k++) {
            bool found = false;

            for (int l = 0; l < PeaceChunksValues[k].ChunksValues.Length; l++) {
                if (!PeaceChunksValues[k].ChunksValues[l].Chunk.activeInHierarchy) {
                    SetPeaceChunk (PeaceChunksValues[k].ChunksValues[l].Chunk, PeaceChunksValues[k].ChunksValues[l].Consumable);
                    found = true;
                    break;
                }
                if (found) {
                    break;
                }
            }
            if (found) {
                break;
            }
        }
    }

    /// <summary>
    /// Places at the cursor and advances it by peaceChunkSize, so peace chunks sit on the same line
    /// as level chunks; the consumable is hidden and then re-rolled with
    /// consumablePeaceProbability.
    /// </summary>
    void SetPeaceChunk (GameObject tempChunk, GameObject consumable) {
        tempChunk.transform.position = LevelChunkPosition;
        tempChunk.SetActive (true);
        LevelChunkPosition.z += peaceChunkSize;
        consumable.SetActive (false);
        if (Random.value < consumablePeaceProbability) {
            consumable.SetActive (true);
        }
    }

    /// <summary>
    /// Same redistribution over the peace list.
    /// </summary>
    public void ReEvaluatePeacePossibilities (int target) {

        float lenght = PeaceChunksValues[target].rangeB - PeaceChunksValues[target].rangeA;
        float newScaling = lenght / (PeaceChunksValues.Length - 1);

        PeaceChunksValues[target].rangeA = 0f;
        PeaceChunksValues[target].rangeB = 0f;

        float tempA = 0f;
        float tempB = 0f;

        for (int i = 0; i < PeaceChunksValues.Length; i++) {
            if (i == target) {
                continue;
            }

            lenght = PeaceChunksValues[i].rangeB - PeaceChunksValues[i].rangeA;

            tempA = tempB;
            tempB += lenght + newScaling;

            PeaceChunksValues[i].rangeA = tempA;
            PeaceChunksValues[i].rangeB = tempB;
        }
    }

    /// <summary>
    /// Equal slices again over the peace list.
    /// </summary>
    void ResetPeacePossibilities () {

        float tempA = 0f;
        float tempB = 0f;
        float rangeLenght = 100 / PeaceChunksValues.Length;

        for (int i = 0; i < PeaceChunksValues.Length; i++) {

            tempA = tempB;
            tempB += rangeLenght;

            PeaceChunksValues[i].rangeA = tempA;
            PeaceChunksValues[i].rangeB = tempB;
        }
    }

    #endregion Peace Chunks

    /// /////////////////////////////////////////////////   LEVEL ADMIN

    public void LevelReset () {

        // Restarts the track: cursor back to z 50 and stage 0, every pooled chunk hidden, then
        // three level chunks laid. Slices shifted by earlier play are kept.
        LevelChunkPosition = new Vector3 (0f, 0f, 50f);
        CurrentStageReset ();
        DisableAllLevelChunks ();
        DisableAllObstaclesChunks ();
        DisableAllPeaceChunks ();
        DeFaultLevelChunks ();
    }

    /// <summary>
    /// Same reset but lays no chunks, leaving the track empty until an activation method is called.
    /// </summary>
    public void LevelResetTurorial () {
        LevelChunkPosition = new Vector3 (0f, 0f, 50f);
        CurrentStageReset ();
        DisableAllLevelChunks ();
        DisableAllObstaclesChunks ();
        DisableAllPeaceChunks ();
    }

    void CurrentStageReset () {
        activationCounter = 0;
        currentStage = 0;
    }

    /// <summary>
    /// Runs after every level chunk activation. In the last stage a peace area is laid whenever the
    /// counter reaches a multiple of 10. In earlier stages, reaching ChunksForNextStage moves to
    /// the next stage, clears the counter and lays a peace area; with ChunksForNextStage 8, the
    /// eighth activation in stage 0 moves to stage 1, so the following level chunk comes from stage
    /// 1.
    /// </summary>
    void CheckToSetLevelStage () {

        // peace area spawn
        if (activationCounter % 10 == 0 && currentStage == LevelStages.Length - 1) {
            PeaceAreaSetUp ();
        }

        if (currentStage >= LevelStages.Length - 1) {
            return;
        }

        // level increment
        if (activationCounter >= LevelStages[currentStage].ChunksForNextStage) {
            currentStage++;
            activationCounter = 0;
            PeaceAreaSetUp ();
        }

    }

    /// <summary>
    /// Lays three peace chunks at the cursor, with the entry marker 30 units past where the first
    /// starts and the exit 30 units before where the last ends. With cursor 400 and peaceChunkSize
    /// 40: entry at 430, chunks at 400, 440 and 480, exit at 490.
    /// </summary>
    void PeaceAreaSetUp () {
        PeaceAreaEnter.transform.position = new Vector3 (0f, 0f, LevelChunkPosition.z + 30f);
        for (int i = 0; i < 3; i++) {
            PeaceChunkActivation ();
        }
        PeaceAreaExit.transform.position = new Vector3 (0f, 0f, LevelChunkPosition.z - 30f);
    }


    #region Color Handler Functions

    /// <summary>
    /// Returns a random index into ColorValues that differs from the last one returned, and stores
    /// it. A repeat is moved one step, downward only at the last index; with 4 colors, a roll of 3
    /// after 3 becomes 2 and a roll of 1 after 1 becomes 2. Random.Range with ints excludes the
    /// upper bound, so the roll is 0 to Length - 1.
    /// </summary>
    public int SetIndexColor () {

        int index = Random.Range (0, ColorValues.Length);

        if (index == previousIndex && index == 0) {
            index += 1;
        } else if (index == previousIndex && index == ColorValues.Length - 1) {
            index -= 1;
        } else if (index == previousIndex) {
            index += 1;
        }

        previousIndex = index;

        return index;
    }

    /// <summary>
    /// Stops any earlier LerpColor_CR by name before starting a new one, so an older blend does not
    /// keep writing; the new one starts from whatever colors are showing at that moment. Also plays
    /// the color change sound through the UI manager.
    /// </summary>
    public void LerpColor (int index) {
        StopCoroutine ("LerpColor_CR");
        StartCoroutine ("LerpColor_CR", index);

        ui_Manager.Audio_ColorChange ();
    }

    /// <summary>
    /// Advances t by deltaTime / colorLerpTime each frame; with colorLerpTime 2 at 50 frames a
    /// second t grows by 0.01 per frame and the blend takes about 100 frames. Color32.Lerp clamps t
    /// to 0..1, so the last frame, where t passes 1, writes the target exactly.
    /// </summary>
    IEnumerator LerpColor_CR (int index) {

        // set initial and target color
        Color32 startColorGround = groundMaterial.GetColor ("_Color");
        Color32 targetColorGround = ColorValues[index].floorColor;

        Color32 startColorSteel = steelMaterial.GetColor ("_Color");
        Color32 targetColorSteel = ColorValues[index].steelColor;

        // counters
        float t = 0;
        float lerpDuration = colorLerpTime;

        while (t < 1) {
            t += Time.deltaTime / lerpDuration;

            Color32 tempColorGround = Color32.Lerp (startColorGround, targetColorGround, t);
            Color32 tempColorSteel = Color32.Lerp (startColorSteel, targetColorSteel, t);

            groundMaterial.SetColor ("_Color", tempColorGround);
            steelMaterial.SetColor ("_Color", tempColorSteel);

            yield return null;
        }
    }
    /// <summary>
    /// Same as LerpColor but toward PeaceColorValue; it stops only its own earlier run, not a
    /// LerpColor_CR blend.
    /// </summary>
    public void LerpPeaceColor () {
        StopCoroutine ("LerpPeaceColor_CR");
        StartCoroutine ("LerpPeaceColor_CR");

        ui_Manager.Audio_ColorChange ();
    }

    /// <summary>
    /// Same frame loop as LerpColor_CR with PeaceColorValue as the target.
    /// </summary>
    IEnumerator LerpPeaceColor_CR () {

        // set initial and target color
        Color32 startColorGround = groundMaterial.GetColor ("_Color");
        Color32 targetColorGround = PeaceColorValue.floorColor;

        Color32 startColorSteel = steelMaterial.GetColor ("_Color");
        Color32 targetColorSteel = PeaceColorValue.steelColor;

        // counters
        float t = 0;
        float lerpDuration = colorLerpTime;

        while (t < 1) {
            t += Time.deltaTime / lerpDuration;

            Color32 tempColorGround = Color32.Lerp (startColorGround, targetColorGround, t);
            Color32 tempColorSteel = Color32.Lerp (startColorSteel, targetColorSteel, t);

            groundMaterial.SetColor ("_Color", tempColorGround);
            steelMaterial.SetColor ("_Color", tempColorSteel);

            yield return null;
        }
    }

    #endregion
}

/// <summary>
/// Settings for one level chunk; Chunk starts as the prefab and is swapped for the live copy by
/// LevelChunksInitialize, which also fills SpawnPoints and the slice.
/// </summary>
[System.Serializable]
public class LevelChunkValues {
    public GameObject Chunk;
    [HideInInspector]
    public Transform[] SpawnPoints;
    /// <summary>
    /// Largest z shift either way applied to the obstacle placed on this chunk.
    /// </summary>
    public float randomSpawnOffset;
    //range values for debugging
    [HideInInspector]
    public float rangeA;
    [HideInInspector]
    public float rangeB;

    /// <summary>
    /// Rich text with both slice bounds to two decimals, for inspecting the current odds.
    /// </summary>
    public string RangeInfo () {
        return "<color=green>RangeA</color> " + rangeA.ToString ("F2") + "<color=green>RangeB </color>" + rangeB.ToString ("F2");
    }

}

/// <summary>
/// One obstacle type; chunkNumber sets how many copies are pooled, and ChunksValues is rebuilt at
/// that size on initialization.
/// </summary>
[System.Serializable]
public class ObstacleChunkValues {
    public int chunkNumber;
    public GameObject Chunk;
    [HideInInspector]
    public ChunkValues[] ChunksValues;
    //range values for debugging
    [HideInInspector]
    public float rangeA;
    [HideInInspector]
    public float rangeB;

    public string RangeInfo () {
        return "<color=green>RangeA</color> " + rangeA.ToString ("F2") + "<color=green>RangeB </color>" + rangeB.ToString ("F2");
    }
}

/// <summary>
/// One peace chunk type, pooled the same way as obstacles.
/// </summary>
[System.Serializable]
public class PeaceChunkValues {
    public int chunkNumber;
    public GameObject Chunk;
    [HideInInspector]
    public ChunkValues[] ChunksValues;
    //range values for debugging
    [HideInInspector]
    public float rangeA;
    [HideInInspector]
    public float rangeB;

    public string RangeInfo () {
        return "<color=green>RangeA</color> " + rangeA.ToString ("F2") + "<color=green>RangeB </color>" + rangeB.ToString ("F2");
    }
}

/// <summary>
/// One pooled copy and its first child, which is toggled as the pickup.
/// </summary>
[System.Serializable]
public class ChunkValues {
    public GameObject Chunk;
    public GameObject Consumable;
}

/// <summary>
/// ChunksForNextStage is how many level chunk activations in this stage move play to the next one;
/// it is not read for the last stage.
/// </summary>
[System.Serializable]
public class LevelStage {

    [Header ("Values")]
    public string Name;
    public int ChunksForNextStage;

    [Header ("Level Chunks")]
    public LevelChunkValues[] LevelChunksValues;

    [Header ("Obstacles Chunks")]
    public ObstacleChunkValues[] ObstaclesChunksValues;
}

/// <summary>
/// Floor and steel colors written to groundMaterial and steelMaterial.
/// </summary>
[System.Serializable]
public class ColorValue {

    [Header ("Colors")]
    public Color32 floorColor;
    public Color32 steelColor;
}
