/*
 * Moves a camera rig for the stacking game; the rig object holds the camera as its first child.
 * Callers either start following a target, which eases the rig's height toward it in LateUpdate
 * until within 0.01 and then stops, or start a zoom-out. Zoom-out runs only while the game state
 * is Normal and lowers the rig while enlarging the orthographic size until a fixed world point
 * rises into view. Following and zooming exclude each other: while following, the zoom branch is
 * skipped, and ZoomOut clears following.
 */
using UnityEngine;
using EvriDor;

namespace EvriDor.Managers
{
    /// <summary>
    /// CameraController.cs
    /// Description:该类为摄像机控制器主要是堆叠方块游戏中应用
    /// </summary>
    public class CameraController : WMonoSingleton<CameraController>
    {
        #region 系统变量
        private GameController gameCtrl;
        private GameObject camHolderPrefab;
        private GameObject camHolder;
        private Camera mainCam;
        private bool followStack;
        private float followSpeed;
        private Transform followTarget;

        /// <summary>
        /// Set by ZoomOut and cleared by LateUpdate once the check point is in view.
        /// </summary>
        private bool isZoomOut;
        private float baseOrthographicSize;
        /// <summary>
        /// Height the rig descends to during zoom-out; only its y is compared.
        /// </summary>
        private Vector3 maxZoomOutTargetPos;
        /// <summary>
        /// World point whose rise above the bottom edge of the view ends the zoom-out.
        /// </summary>
        private Vector3 maxZoomOutCheckPoint;
        /// <summary>
        /// Scale applied to the rig position to get maxZoomOutTargetPos; a rig at y 10 gives a
        /// target y of 6.
        /// </summary>
        private float holderPosAdjustRatio;
        private float zoomOutSpeed;
        #endregion

        /// <summary>
        /// Binds the rig to this object and the camera to its first child; ResetCamera calls this
        /// again to rebind.
        /// </summary>
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            gameCtrl = GameController.Instance;
            baseOrthographicSize = 5f;
            camHolder = this.gameObject;
            mainCam = camHolder.transform.GetChild(0).GetComponent<Camera>();
        }

        void Start()
        {
            followSpeed = 5f;
            maxZoomOutCheckPoint = new Vector3(0f, -4f,0f);
            holderPosAdjustRatio = 0.6f;
            zoomOutSpeed = 20f;
        }

        /// <summary>
        /// 初始化摄像机
        /// </summary>
        void InitializeCamera()
        {
            // Builds a rig from the StackingUp camera prefab only when no camera is cached; the
            // prefab is fetched once and kept.
            if (mainCam == null)
            {
                if (camHolderPrefab == null)
                {
                    camHolderPrefab = ResourcesManager.Instance.CreateCamera(GameController.GamePlayMode.StackingUp);
                }
                camHolder = Instantiate(camHolderPrefab);
            }
            // Fixed pose: offset 8, 9.5, 8 from the rig, pitched 42.5 degrees and turned 225
            // degrees about y.
            mainCam = camHolder.transform.GetChild(0).gameObject.GetComponent<Camera>();
            mainCam.transform.localPosition = new Vector3(8f, 9.5f, 8f);
            mainCam.transform.localRotation = Quaternion.Euler(new Vector3(42.5f, 225f, 0f));
            baseOrthographicSize = 5f;
        }

        void LateUpdate()
        {
            if (followStack)
            {
                //跟随
                if (Mathf.Abs(camHolder.transform.position.y - followTarget.position.y) > 0.01f)
                {
                    // Covers a deltaTime*followSpeed fraction of the remaining gap per frame: rig
                    // y 10, target 12, deltaTime 0.02 gives t 0.1 and y 10.2.
                    float interVal = Mathf.Lerp(camHolder.transform.position.y, followTarget.position.y, Time.deltaTime * followSpeed);
                    camHolder.transform.position = new Vector3(camHolder.transform.position.x, interVal, camHolder.transform.position.z);
                }
                else
                {
                    // Snaps exactly onto the target and ends following, so the easing finishes
                    // instead of approaching endlessly.
                    camHolder.transform.position = new Vector3(camHolder.transform.position.x, followTarget.position.y, camHolder.transform.position.z);
                    followStack = false;
                }
            }
            else
            {
                if (isZoomOut && gameCtrl.CurGameState == GameController.GameState.Normal)
                {
                    //检查摄像机是否达到预定会的最大缩放位置
                    if (CheckMaxZoomOutCheckPoint())
                    {
                        isZoomOut = false;
                        return;
                    }
                    //摄像机缩放
                    if (camHolder.transform.position.y > maxZoomOutTargetPos.y)
                    {
                        // Lowers the rig at zoomOutSpeed units per second until it passes the
                        // target height; the size keeps growing after that.
                        camHolder.transform.Translate(0f, -zoomOutSpeed * Time.deltaTime, 0f);
                    }
                    // With zoomOutSpeed 20 and deltaTime 0.02 the size grows by 0.4 each frame.
                    this.mainCam.orthographicSize += zoomOutSpeed * Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// 检查是否达到最大缩放点
        /// </summary>
        /// <returns></returns>
        bool CheckMaxZoomOutCheckPoint()
        {
            // Unity screen y starts at the bottom edge, so y above 0 means the point sits above
            // the bottom of the view.
            Vector3 screenPos = mainCam.WorldToScreenPoint(maxZoomOutCheckPoint);
            return screenPos.y > 0f ? true : false;
        }

        /// <summary>
        /// 摄像机跟随目标
        /// </summary>
        /// <param name="target"></param>
        public void FollowTarget(Transform target)
        {
            followTarget = target;
            followStack = true;
        }

        /// <summary>
        /// 停止摄像机跟随
        /// </summary>
        public void StopFollowTarget()
        {
            followStack = false;
        }

        /// <summary>
        /// 摄像机拉伸
        /// </summary>
        public void ZoomOut()
        {
            // Starts zooming only if the check point is still at or below the bottom edge.
            if (!CheckMaxZoomOutCheckPoint())
            {
                //根据缩放系数计算摄像机最大缩放目标位置
                maxZoomOutTargetPos = camHolder.transform.position * holderPosAdjustRatio;
                isZoomOut = true;
            }
            followStack = false;
        }

        /// <summary>
        /// 重置摄像机
        /// </summary>
        public void ResetCamera()
        {
            //实例化
            this.OnSingletonInit();
            // Start height of the rig; the camera size is restored from baseOrthographicSize next.
            camHolder.transform.position = new Vector3(0f, 1.5f, 0f);
            //缩放
            mainCam.orthographicSize = baseOrthographicSize;
        }

        /// <summary>
        /// 获取camer是否跟随方块状态
        /// </summary>
        /// <returns></returns>
        public bool GetFollowStackStatus()
        {
            return followStack;
        }

    }
}
