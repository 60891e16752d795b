/*
 * Floating name, element icon and HP bar for a monster, placed under the given parent and tracking
 * the nearest StageChar above it. SetHP sets the bar's width relative to the scale captured in
 * Awake, and Update keeps the panel at the character's feet and scales it with the stage camera
 * zoom.
 */
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.Game.AttribSystem;

using UnityEngine;

public class MonsterInfo : MonoBehaviour
{
	public UILabel m_NameText;
	public UISprite m_HP;
	public UISprite m_ElementSpr;
	
	protected Vector3 m_LocalScale;
	
	protected StageChar m_Char;
	
	public static MonsterInfo Create(GameObject parent, string name, Element element)
	{
		MonsterInfo _MonsterInfo = DataLoadManager.Instance.LoadComponent<MonsterInfo>("Stage/MonsterInfo");
		_MonsterInfo.transform.parent = parent.transform;
		_MonsterInfo.m_NameText.text = name;
		if(element.IsAvailable())
		{
			_MonsterInfo.m_ElementSpr.gameObject.SetActive(true);
			_MonsterInfo.m_ElementSpr.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
			// The element byte is padded to four digits, so element 3 gives sprite "Element0003".
			_MonsterInfo.m_ElementSpr.spriteName = "Element" + ((byte)element).ToString("0000");
		}
		else
		{
			_MonsterInfo.m_ElementSpr.gameObject.SetActive(false);
		}
		
		return _MonsterInfo;
	}
	
	protected void Awake()
	{
		// The full-width scale is stored once, so SetHP(0.5) halves the original width rather than
		// the current one.
		m_LocalScale = m_HP.transform.localScale;
	}
	
	protected void Start()
	{
		m_Char = NGUITools.FindInParents<StageChar>(gameObject);
	}
	
	protected void Update()
	{
		if (m_Char != null)
		{
			Vector3 pos = m_Char.GetBottomUIPosition();
			transform.position = new Vector3(Mathf.Floor(pos.x), Mathf.Floor(pos.y), 0);
		}
		
		// Scale shrinks as the camera zooms out: orthographic size 50 gives 1.5, 100 gives 1.0,
		// and anything above 130 is held at 0.7.
		float scale = 2f - Cameras.Instance.CameraStage.orthographicSize / 100f;
		
		if (scale < 0.7f)
			scale = 0.7f;
		
		this.gameObject.transform.localScale = new Vector3(scale, scale, m_NameText.transform.localScale.z);
	}
	
	public void SetHP(float rate)
	{
		m_HP.transform.localScale = new Vector3(m_LocalScale.x * rate, m_LocalScale.y, m_LocalScale.z);
	}
}
