/*
 * Draws the main camera's frame into an off-screen texture and publishes it to shaders as
 * _MyGrabTexture. It then renders a second, disabled camera that copies the main camera's
 * settings, using the FY/Water replacement shader with the WATER_PASS keyword switched on.
 * OnPreRender and OnPostRender work as a pair around each frame of the main camera.
 */
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 水面实现，挂在主摄像机上，使用第二个摄像机渲染水面
/// </summary> 
public class PostWater : MonoBehaviour 
{
	private Camera mCamera;
	public Camera cachedCamera
	{
		get
		{
			if (mCamera == null)
				mCamera = GetComponent<Camera>();
			return mCamera;
		}
	}
 	//RenderTexture 分辨率。 
	public RenderTexture m_RT;
	
	protected Camera m_CameraWater;		//水面摄像机

	protected Shader m_Shader;

	protected void Awake()
	{ 
		// A texture assigned beforehand is kept; a 1440x810 one is built only when none is set.
		if (m_RT == null)
		{
			//创建rt
            m_RT = new RenderTexture(1440, 810, 16, RenderTextureFormat.RGB565);
			m_RT.antiAliasing = 4;
			m_RT.anisoLevel = 6;
			m_RT.Create();
		}
		m_RT.DiscardContents();
	}

 	//启动，构建Camera。
	protected void Start() 
	{
		m_Shader = Shader.Find("FY/Water");

		m_CameraWater = new GameObject("CameraWater").AddComponent<Camera>();
		m_CameraWater.enabled = false;
		m_CameraWater.transform.parent = transform;
	}

	//渲染前
 	protected void OnPreRender() 
	{
        // Redirect only when the camera has no target of its own, so OnPostRender can tell the two
        // cases apart by comparing against m_RT.
        if (cachedCamera.targetTexture == null)
        {
            m_RT.DiscardContents();
            cachedCamera.targetTexture = m_RT;
            RenderTexture.active = m_RT;
        }
	}
	
	//渲染后
	protected void OnPostRender() 
	{
		if (cachedCamera.targetTexture == m_RT)
		{
			cachedCamera.targetTexture = null;
			RenderTexture.active = null;

			// A null destination sends the captured frame back to the screen.
			Graphics.Blit(m_RT, null);
		}
	    else
	    {
            Graphics.Blit(cachedCamera.targetTexture, m_RT);
	    }
        Shader.SetGlobalTexture("_MyGrabTexture", m_RT);

        m_CameraWater.CopyFrom(cachedCamera);

        Shader.EnableKeyword("WATER_PASS");
        m_CameraWater.RenderWithShader(m_Shader, "RenderType");
        Shader.DisableKeyword("WATER_PASS");
	}

    protected void OnDestroy()
    {
        if (m_CameraWater != null)
            Destroy(m_CameraWater.gameObject);
        if (m_RT != null)
            Destroy(m_RT);
    }
}
