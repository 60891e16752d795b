/*
 * Holds the game's cameras in a scene-wide singleton and fits the stage camera to the current
 * StageWnd every frame. Update first clamps the orthographic size to the window's
 * CameraTraceBounds and the stage zoom limits. Unless PauseTraceStageSelf is set, it then centres
 * the view on the followed target within those bounds, sets the clip planes from the bounds'
 * depth, and stretches the background renderer behind the view.
 * AdjustResolutionAndCameraParameters is a separate public path. It lowers the resolution on
 * mobile to a design size, then letterboxes or pillarboxes the cameras into fixed aspect
 * viewports.
 */
using UnityEngine;
using TELRELIN.Game.Client;

public class Cameras : MonoBehaviour
{
    public static Cameras Instance { get; private set; }

    public Camera CameraClear;        //背景摄像机，渲染背景颜色摄像机
    public Camera CameraStage;        //小关卡摄像机，渲染小关内容摄像机
    public Camera CameraStageUI;       //菜单摄像机，渲染菜单内容
    public Camera CameraMain;          //主摄像机，渲染菜单内容		
    
    public UICamera UICameraStage;    //小关卡UI摄像机
    public UICamera UICameraMain;     //大关卡UI摄像机

    private Resolution LastResolution;

    public bool PauseTraceStageSelf;
    public float TargetStageCameraSize;

    private Vector3 BACKGROUND_OFFSET = new Vector3(-5, -5, -10);


    /// <summary>
    /// 提供对所有关卡的摄像机尺寸修正
    /// </summary>
    public void ClipStageCameraSize()
    {
        // Waits until the window exists and reports Ready, because CameraTraceBounds and
        // m_StageData are read below.
        var stageWindow = StageWnd.Instance;
        if (stageWindow == null || stageWindow.Ready == false)
            return;
        // Orthographic size is half the view height, so width and height are half-extents in world
        // units and can be compared directly with bounds extents.
        float width = CameraStage.aspect * CameraStage.orthographicSize;
        float height = CameraStage.orthographicSize;
        float targetSize = TargetStageCameraSize;

        // The rules apply in order: fit inside the half-height, else grow to at least 25; narrow
        // bounds then override both; positive zoom limits win last. For example, with size 30,
        // aspect 0.6 and extents (12, 40), the height rule keeps TargetStageCameraSize, and width
        // 18 > 12 gives 12 / 0.6 = 20.
        if (stageWindow.CameraTraceBounds.extents.y < height)
        {
            targetSize = stageWindow.CameraTraceBounds.extents.y;
        }
        else if (height < 25)
        {
            targetSize = 25;
        }

        if (stageWindow.CameraTraceBounds.extents.x < width)
        {
            targetSize = stageWindow.CameraTraceBounds.extents.x / CameraStage.aspect;
        }


        if (stageWindow.m_StageData.CameraZoomOutLimit > 0 && stageWindow.m_StageData.CameraZoomOutLimit < targetSize)
        {
            targetSize = stageWindow.m_StageData.CameraZoomOutLimit;
        }

        if (stageWindow.m_StageData.CameraZoomInLimit > 0 && stageWindow.m_StageData.CameraZoomInLimit > targetSize)
        {
            targetSize = stageWindow.m_StageData.CameraZoomInLimit;
        }

        // Writing both fields makes the next frame start from the clamped size.
        TargetStageCameraSize = CameraStage.orthographicSize = targetSize;
    }

    /// <summary>
    /// Follows the StageCameraMoving instance while one exists, and otherwise follows StageSelf.
    /// </summary>
    private TELRELIN.Game.Client.ICameraAdjustTarget GetCurrentAdjustTarget()
    {        
        if (StageCameraMoving.g_Instance != null)
            return StageCameraMoving.g_Instance;
        else
            return StageSelf.g_Instance;
    }

    public void AdjustStageCameraPosition()
    {
        var stageWindow = StageWnd.Instance;
        if (stageWindow == null)
            return;
        if (StageSelf.g_Instance == null)
            return;

        var selfPos = GetCurrentAdjustTarget().Position;
        float width = CameraStage.aspect * CameraStage.orthographicSize;
        float height = CameraStage.orthographicSize;
        // With the camera moved to the origin, the point lifted 10 units above the target is
        // rotated into camera-aligned axes before clamping.
        CameraStage.transform.position = Vector3.zero;
        var pos = selfPos + Vector3.up * 10;
        pos = CameraStage.worldToCameraMatrix * pos;

        // Keeps the half-width inside the bounds. For example, with min.x 0, width 18 and pos.x 5,
        // the result is 18. When the bounds are narrower than the view, only the min-side branch
        // runs.
        if (pos.x - width < stageWindow.CameraTraceBounds.min.x)
        {
            pos.x = stageWindow.CameraTraceBounds.min.x + width;
        }
        else if (pos.x + width > stageWindow.CameraTraceBounds.max.x)
        {
            pos.x = stageWindow.CameraTraceBounds.max.x - width;
        }


        if (pos.y - height < stageWindow.CameraTraceBounds.min.y)
        {
            pos.y = stageWindow.CameraTraceBounds.min.y + height;
        }
        else if (pos.y + height > stageWindow.CameraTraceBounds.max.y)
        {
            pos.y = stageWindow.CameraTraceBounds.max.y - height;
        }

        // Depth is zeroed before rotating back, so the clip planes alone decide the visible depth
        // range.
        pos.z = 0;
        pos = CameraStage.cameraToWorldMatrix * pos;		

        // For example, bounds z from -50 to -5 with CameraDepthAppend 1 give far 50 and near 5.
        CameraStage.farClipPlane = -stageWindow.CameraTraceBounds.min.z * stageWindow.m_StageData.CameraDepthAppend;
        CameraStage.nearClipPlane = -stageWindow.CameraTraceBounds.max.z * stageWindow.m_StageData.CameraDepthAppend;        
        CameraStage.transform.position = pos;


      


        if (stageWindow.m_Background != null)
        {
            var renderer = stageWindow.m_Background;
            renderer.transform.localEulerAngles = -CameraStage.transform.localEulerAngles;

            var backgroundSize = renderer.bounds.size;
            // Dividing by the cosine of the camera pitch accounts for a tilted view spanning more
            // of the plane. The larger of the height and width coverage wins.
            var scale = height / backgroundSize.y / Mathf.Cos(CameraStage.transform.rotation.eulerAngles.x * Mathf.PI / 180);
            scale = Mathf.Max(width / backgroundSize.x, scale);
            var scaleOld = renderer.transform.localScale;
            // Bounds size already includes the current localScale, so multiplying turns the ratio
            // into an absolute scale, padded by 1.5.
            renderer.transform.localScale = new Vector3(scale * scaleOld.x * 1.5f, scale * scaleOld.y * 1.5f, 1);
        
            // Moves the background's lower-left bounds corner onto the viewport's bottom-left at
            // the far plane, then applies BACKGROUND_OFFSET.
            var outPoint = CameraStage.ViewportToWorldPoint(new Vector3(0, 0, CameraStage.farClipPlane));
            var offset = outPoint - renderer.bounds.min;
            renderer.transform.position += offset;
            renderer.transform.position += BACKGROUND_OFFSET;
        }


    }

    void Awake()
    {
        
        Instance = this;
        // Seeds the target from the camera's starting size, so the first ClipStageCameraSize has a
        // base to work from.
        TargetStageCameraSize = CameraStage.orthographicSize;
    }
    
    void Update()
    {
        ClipStageCameraSize();
        if (PauseTraceStageSelf == false)
            AdjustStageCameraPosition();
    }

    public void AdjustResolutionAndCameraParameters()
    {
        TELRELIN.Logger.Instance.Debug("AdjustResolutionAndCameraParameters");

        // LastResolution starts zeroed, so the first call normally proceeds.
        if (LastResolution.width == Screen.currentResolution.width && LastResolution.height == Screen.currentResolution.height)
            return;

        if (Application.isMobilePlatform)
        {
            SetScreenResolutionForMobile();			
        }
        else
        {
            if (PlayerPrefs.GetInt("SystemResolution", 0) != 0)
            {
                // Integer math on each side: 1920x1080 becomes 1080x607.
                Screen.SetResolution(Screen.width * 9 / 16, Screen.height * 9 / 16, true);
                ResetCameraParameters(Screen.width, Screen.height);
            }
            else
            {
                ResetCameraParameters(Screen.width, Screen.height);
            }
        }
        LastResolution = Screen.currentResolution;
    }
    
    /// <summary>
    /// Filled on the first mobile call that needs a downscale; the fields stay zero, and are
    /// recomputed, while no downscale is needed.
    /// </summary>
    private int ScaleWidth = 0;
    private int ScaleHeight = 0;
    /// <summary>
    /// 设置手机屏幕缩放效果，避免对手机造成过大压力
    /// </summary>
    private void SetScreenResolutionForMobile()
    {
        TELRELIN.Logger.Instance.Debug("SetScreenResolutionForMobile");
        if (ScaleWidth == 0 && ScaleHeight == 0)
        {
            int cWidth = Screen.currentResolution.width;
            int cHeight = Screen.currentResolution.height;
            // Design height is 1280 for screens at least 1920 tall and 960 otherwise. Width is
            // 9/16 of the height, giving 720 or 540.
            int resHeight = 960;


            if (cHeight >= 1920)
            {
                resHeight = 1280;
            }
            else if (cHeight >= 1280)
            {
                resHeight = 960;
            }

            int resWidth = resHeight / 16 * 9;

            TELRELIN.Logger.Instance.Debug("design {0}x{1}", resWidth, resHeight);
            float aspectRatio1 = (float)resWidth / resHeight;
            float aspectRatio2 = (float)cWidth / cHeight;

            // Stretches one design side to match the device aspect. For example, a 1080x2340
            // device with design 720x1280 gets a height of about 1560.
            if (aspectRatio1 < aspectRatio2)            
                resWidth = Mathf.FloorToInt(resHeight * aspectRatio2);            
            else if (aspectRatio1 > aspectRatio2)
                resHeight = Mathf.FloorToInt(resWidth / aspectRatio2);

            float scale = (float)resWidth / cWidth;
            // Stores the size only when it is narrower than the device. Otherwise the native
            // resolution is kept.
            if (scale < 1)
            {
                ScaleWidth = resWidth;
                ScaleHeight = resHeight;

                TELRELIN.Logger.Instance.Debug("Scale {0}x{1}", ScaleWidth, ScaleHeight);
            }
        }

        if (ScaleWidth > 0 && ScaleHeight > 0)
        {
            // Changes the stored width by one on each call: even widths go up and odd widths go
            // down.
            if (ScaleWidth % 2 == 0)
            {
                ScaleWidth += 1;
            }
            else
            {
                ScaleWidth -= 1;
            }

            Screen.SetResolution(ScaleWidth, ScaleHeight, true);
        
            TELRELIN.Logger.Instance.Debug("Screen.SetResolution({0}, {1}, true);", ScaleWidth, ScaleHeight);

            ResetCameraParameters(ScaleWidth, ScaleHeight);
        }
    }
    
    
    private void ResetCameraParameters(int screenWidth, int screenHeight)
    {
        TELRELIN.Logger.Instance.Debug("ResetCameraParameters Screen size: {0}x{1}", screenWidth, screenHeight);
        CameraMain.aspect = (float)(9.0 / 16.0);
        CameraStageUI.aspect = (float)(9.0 / 16.0);
        CameraStage.aspect = (float)(6.0 / 10.0);

        // Screen wider than 9:16 is pillarboxed. For 1080x1080, the scale is 0.5625 and the
        // viewport starts at x 0.21875.
        if (screenWidth > screenHeight * 0.5625f)
        {
            var scale = screenHeight * 0.5625f / screenWidth;            
            Rect ViewportRect = new Rect(0.5f - scale / 2, 0, scale, 1);
            CameraMain.rect = ViewportRect;
            CameraStageUI.rect = ViewportRect;
            CameraStage.rect = new Rect(0.5f - scale / 2, 0, scale, 1.0f);
        }
        else
        {
            // Taller screen is letterboxed. For 720x1560, the height fraction is 1280 / 1560,
            // about 0.82, centred vertically.
            var scale = screenWidth / (float)(9.0 / 16.0) / screenHeight;               
            Rect ViewportRect = new Rect(0f, 0.5f - scale / 2, 1, scale);
            CameraMain.rect = ViewportRect;
            CameraStageUI.rect = ViewportRect;
            CameraStage.rect = new Rect(0, 0.5f - scale / 2, 1.0f, scale);
        }
    }
}
