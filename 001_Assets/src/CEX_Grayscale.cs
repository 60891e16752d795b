/*
 * Blits each rendered camera image through a material that Awake builds from a shader, exposing
 * its "_Blend" float as Gray; OnDestroy frees the material.
 */
using UnityEngine;

public class Grayscale : MonoBehaviour
{
	private Material m_GrayMaterial;

	public float Gray
	{
		get { return m_GrayMaterial.GetFloat( "_Blend" ); }
		set { m_GrayMaterial.SetFloat( "_Blend", value ); }
	}

	void Awake()
	{
		m_GrayMaterial = new Material( Shader.Find( "FY/GuiGray" ) );
	}

	void OnDestroy()
	{
		Destroy( m_GrayMaterial );
	}

	void OnRenderImage( RenderTexture source, RenderTexture destination )
	{
		Graphics.Blit( source, destination, m_GrayMaterial );
	}
}
