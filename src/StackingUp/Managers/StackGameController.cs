/*
 * Runs one StackingUp round and holds its state for the screens: score, combo count, move time,
 * play time, revives spent and whether the round is over. Start builds the mode's UI through
 * GlobalManager.InitializeUI and starts the first round; StackMainUI.ResetGame starts a fresh one.
 * A round starts from one base layer with the current skin's colours and background. Each new
 * layer, a piece of the skin's prefab from the "Stacks" pool, slides back and forth across the top
 * layer, alternately along x and z, one pass per move time, in the next colour of MatColorManager.
 * A tap stops it: within DataSetter.matchPosErrorRange it snaps on (combo, freeze sound, effect,
 * growth from maxComboForResize, faster from a combo of 8); a partial overlap is cut and the
 * overhang drops (combo and move time reset); no overlap drops the layer and opens the revive
 * panel while a price is left, else ends the round. Each placed layer scores 1 and the camera
 * follows it. A revive, paid with diamonds (good 1001) at the next price of
 * DataSetter.reviveDiamondPrize_StackingUp or granted by a rewarded video, resumes play with a new
 * layer. GameOver ends the round: the best score is raised and saved, the skins it reaches are
 * unlocked, the score goes to the StackingUp board (Tools.mode_id) and, once that has answered,
 * the game-over panel opens.
 */
using System.Collections.Generic;
using UnityEngine;
using welvabex;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;
using PathologicalGames;
using StackingUp.Modules;

namespace StackingUp.Managers
{
    public class StackGameController : WMonoSingleton<StackGameController>
    {
        private GlobalManager globalManager;
        private DataSetter dataSetter;

        /// <summary>
        /// Score gained during this round.
        /// </summary>
        private int currentScore;

        /// <summary>
        /// Perfect placements in a row.
        /// </summary>
        private int comboCount;

        /// <summary>
        /// Time a layer takes for one pass; starts at BaseMoveTime.
        /// </summary>
        private float currentMoveTime;

        /// <summary>
        /// Time.time when this round started.
        /// </summary>
        private float playStartTime;

        /// <summary>
        /// Length of the round, fixed when it ends.
        /// </summary>
        private float playDuration;

        /// <summary>
        /// Revives spent this round; the index of the next price in reviveDiamondPrize_StackingUp.
        /// </summary>
        private int reviveCount;

        private bool isGameOver;

        private MatColorManager matColorManager;
        private CameraController camController;
        private BgGradientCtrl bgGradientCtrl;
        private SpawnPool stackPool;
        private SpawnPool particlePool;
        private Transform stackPrefab;
        private Transform particlePrefab;

        /// <summary>
        /// The DataSetter.skinDataList entry of GameData.currentSkinID.
        /// </summary>
        private SkinData skin;

        /// <summary>
        /// Every piece spawned this round: layers, dropped pieces and the moving layer.
        /// </summary>
        private List<StackController> pieces = new List<StackController>();

        /// <summary>
        /// Size of the base layer (the prefab's scale), which growth never passes.
        /// </summary>
        private Vector3 baseScale;

        /// <summary>
        /// Position and size of the top placed layer, as it ends up once its resize is done.
        /// </summary>
        private Vector3 topPosition;
        private Vector3 topScale;

        /// <summary>
        /// The layer sliding over the top layer; null while none is.
        /// </summary>
        private StackController movingLayer;

        private bool moveAlongX;

        /// <summary>
        /// Time the moving layer has moved.
        /// </summary>
        private float moveTimer;

        /// <summary>
        /// Base time of one pass of a layer, from DataSetter.baseMoveTime.
        /// </summary>
        public float BaseMoveTime { get; private set; }

        /// <summary>
        /// The highest score before the last round ended.
        /// </summary>
        public string LastHighestScore { get; private set; }

        void Start()
        {
            globalManager = GlobalManager.Instance;
            dataSetter = DataSetter.Instance;

            matColorManager = MatColorManager.Instance;
            camController = CameraController.Instance;
            bgGradientCtrl = FindObjectOfType<BgGradientCtrl>();
            stackPool = PoolManager.Pools["Stacks"];
            particlePool = PoolManager.Pools["Particles"];
            particlePrefab = globalManager.resManager.CreateBgParticle("MatchParticle").transform;

            globalManager.InitializeUI();
            StartRound(SoundManager.Clips_StackingUp.BeginGame);
            globalManager.gameCtrl.OnPlayGame(GameController.GamePlayMode.StackingUp);
        }

        /// <summary>
        /// Start a fresh round.
        /// </summary>
        public void ResetGame()
        {
            StartRound(SoundManager.Clips_StackingUp.Restart);
            globalManager.gameCtrl.OnRestartGame();
        }

        private void StartRound(SoundManager.Clips_StackingUp startClip)
        {
            BaseMoveTime = dataSetter.baseMoveTime;
            currentMoveTime = BaseMoveTime;
            currentScore = 0;
            comboCount = 0;
            reviveCount = 0;
            isGameOver = false;
            playStartTime = Time.time;

            string skinID = globalManager.dataManager.GameData.currentSkinID;
            skin = dataSetter.skinDataList.Find(s => s.skinID == skinID);
            matColorManager.SetColorDataList(skin.colorDataList);
            matColorManager.ResetGradientData();
            if (skin.isBgGradient)
            {
                matColorManager.SetBackgroundColor(false);
                bgGradientCtrl.SetColor(matColorManager.BgTopColor, matColorManager.BgBottomColor);
            }
            else
            {
                bgGradientCtrl.SetColor(skin.fixedBgTopColor, skin.fixedBgBottomColor);
            }
            camController.ResetCamera();

            foreach (StackController piece in pieces)
            {
                stackPool.Despawn(piece.transform, stackPool.transform);
            }
            pieces.Clear();
            stackPrefab = globalManager.resManager.CreateGameObject("Stacks/" + skinID).transform;
            baseScale = stackPrefab.localScale;
            topPosition = Vector3.zero;
            topScale = baseScale;
            StackController baseLayer = Spawn(topPosition, topScale);
            baseLayer.SetMatColor(matColorManager.StackColor);
            globalManager.soundManager.PlaySfx(SoundManager.AudioSourceType.UI, startClip.ToString());
            moveAlongX = false;
            NextLayer();
        }

        void Update()
        {
            if (movingLayer == null || globalManager.gameCtrl.CurGameState != GameController.GameState.Playing)
                return;

            // From one side of the top layer across to the other and back, one way per move time.
            moveTimer += Time.deltaTime;
            float span = Along(baseScale);
            float offset = Mathf.Lerp(-span, span, Mathf.PingPong(moveTimer / currentMoveTime, 1f));
            movingLayer.transform.position = topPosition + Vector3.up * topScale.y + Axis() * offset;

            if (Input.GetMouseButtonDown(0))
            {
                PlaceLayer();
            }
        }

        private Vector3 Axis()
        {
            return moveAlongX ? Vector3.right : Vector3.forward;
        }

        /// <summary>
        /// The component of v along the moving axis.
        /// </summary>
        private float Along(Vector3 v)
        {
            return Vector3.Dot(v, Axis());
        }

        /// <summary>
        /// v with its component along the moving axis set to value.
        /// </summary>
        private Vector3 WithAlong(Vector3 v, float value)
        {
            return v + Axis() * (value - Along(v));
        }

        private StackController Spawn(Vector3 position, Vector3 scale)
        {
            StackController piece = stackPool.Spawn(stackPrefab, position, Quaternion.identity).GetComponent<StackController>();
            piece.SetStackScale(scale);
            ClipUV(piece, position, scale);
            pieces.Add(piece);
            return piece;
        }

        /// <summary>
        /// For a clipUV skin, shows on the piece the part of the texture that its place covers on
        /// the base layer.
        /// </summary>
        private void ClipUV(StackController piece, Vector3 position, Vector3 scale)
        {
            if (skin.clipUV)
            {
                piece.SetUV(new Rect(position.x - scale.x / 2 + baseScale.x / 2, position.z - scale.z / 2 + baseScale.z / 2, scale.x, scale.z));
            }
        }

        /// <summary>
        /// A new layer of the top layer's size, one layer higher, in the next colour, moving along
        /// the other axis.
        /// </summary>
        private void NextLayer()
        {
            moveAlongX = !moveAlongX;
            moveTimer = 0f;

            bool bgGradient;
            matColorManager.ColorGradient(out bgGradient);
            if (bgGradient && skin.isBgGradient)
            {
                matColorManager.SetBackgroundColor(false);
                bgGradientCtrl.ChangeColor(matColorManager.BgTopColor, matColorManager.BgBottomColor);
            }

            movingLayer = Spawn(topPosition + Vector3.up * topScale.y - Axis() * Along(baseScale), topScale);
            movingLayer.SetMatColor(matColorManager.StackColor);
        }

        /// <summary>
        /// Stops the moving layer: a perfect placement, a cut, or a miss.
        /// </summary>
        private void PlaceLayer()
        {
            StackController layer = movingLayer;
            movingLayer = null;
            Vector3 position = layer.transform.position;
            float offset = Along(position) - Along(topPosition);
            float size = Along(topScale);
            Vector3 scale = topScale;

            if (Mathf.Abs(offset) <= dataSetter.matchPosErrorRange)
            {
                position = WithAlong(position, Along(topPosition));
                layer.transform.position = position;
                comboCount++;
                globalManager.soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Freeze, SoundManager.Clips_StackingUp.PerfectFreeze.ToString(), comboCount - 1);
                particlePool.Spawn(particlePrefab, position, Quaternion.identity);

                // Grows by a tenth of the base layer, up to the base layer's size.
                if (comboCount >= dataSetter.maxComboForResize)
                {
                    scale = WithAlong(scale, Mathf.Min(size + Along(baseScale) / 10f, Along(baseScale)));
                    layer.Resize(position, scale);
                }
                ClipUV(layer, position, scale);
                if (comboCount >= 8)
                {
                    currentMoveTime *= dataSetter.currentMoveTimeAdjustRatio;
                }
            }
            else if (Mathf.Abs(offset) < size)
            {
                float side = offset > 0 ? 1f : -1f;
                StackController overhang = Spawn(WithAlong(position, Along(topPosition) + side * size / 2 + offset / 2), WithAlong(scale, Mathf.Abs(offset)));
                overhang.SetMatColor(matColorManager.StackColor);
                overhang.Drop();

                position = WithAlong(position, Along(topPosition) + offset / 2);
                scale = WithAlong(scale, size - Mathf.Abs(offset));
                layer.Resize(position, scale);
                ClipUV(layer, position, scale);
                globalManager.soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Slice, SoundManager.Clips_StackingUp.BrickSlice.ToString());
                comboCount = 0;
                currentMoveTime = BaseMoveTime;
            }
            else
            {
                layer.Drop();
                globalManager.soundManager.PlaySfx(SoundManager.AudioSourceType.StackingUp_Scrape, SoundManager.Clips_StackingUp.BrickScrape.ToString());
                if (reviveCount < dataSetter.reviveDiamondPrize_StackingUp.Length)
                {
                    globalManager.gameCtrl.OnPauseGame();
                    globalManager.stackMainUI.reviveUI.SetActive(true);
                }
                else
                {
                    GameOver();
                }
                return;
            }

            topPosition = position;
            topScale = scale;
            currentScore++;
            camController.FollowTarget(layer.transform);
            NextLayer();
        }

        public float GetCurrentMoveTime()
        {
            return currentMoveTime;
        }

        public int GetComboCount()
        {
            return comboCount;
        }

        public int GetCurrentScore()
        {
            return currentScore;
        }

        /// <summary>
        /// Seconds played in this round, not counting time paused.
        /// </summary>
        public float GetPlayDuration()
        {
            return isGameOver ? playDuration : Time.time - playStartTime;
        }

        /// <summary>
        /// Revive with diamonds. Without a next price or enough diamonds the round ends.
        /// </summary>
        public void Revive()
        {
            int[] prices = dataSetter.reviveDiamondPrize_StackingUp;
            if (reviveCount < prices.Length && GameRank.useSelfGoods(Tools.mode_id, 1001, prices[reviveCount], 0))
            {
                ContinueRound();
            }
            else
            {
                LyGames.showToast("钻石不足");
                GameOver();
            }
        }

        /// <summary>
        /// Revive after a rewarded video.
        /// </summary>
        public void VideoRevive()
        {
            ContinueRound();
        }

        private void ContinueRound()
        {
            reviveCount++;
            globalManager.gameCtrl.OnPlayGame(GameController.GamePlayMode.StackingUp);
            NextLayer();
        }

        /// <summary>
        /// End the round.
        /// </summary>
        public void GameOver()
        {
            isGameOver = true;
            playDuration = Time.time - playStartTime;
            globalManager.gameCtrl.OnGameEnd();

            DataManager dataManager = globalManager.dataManager;
            int best = dataManager.HighestScore_Stack;
            LastHighestScore = best.ToString();
            if (currentScore > best)
            {
                dataManager.HighestScore_Stack = currentScore;
                best = currentScore;
            }

            // Both unlock rules unlock a skin once the best score reaches its value.
            foreach (SkinData skinData in dataSetter.skinDataList)
            {
                if (!dataManager.GameData.skinUnlockDict[skinData.skinID] && best >= skinData.unlockConditionValue)
                {
                    dataManager.GameData.skinUnlockDict[skinData.skinID] = true;
                    globalManager.stackMainUI.DisplaySkinUnlockUI(skinData.skinID);
                }
            }
            DataManager.SaveByJson();

            // The block mode leaves its own board in rankID; the game-over panel reads this one once
            // the score is on it.
            DataManager.rankID = Tools.mode_id;
            GameRank.submitRankScore(DataManager.rankID, currentScore.ToString(), (retcode) =>
            {
                Debug.Log("StackingUp: Submit score retCode: " + retcode);
                globalManager.stackMainUI.gameOverUI.SetActive(true);
            });
        }
    }
}
