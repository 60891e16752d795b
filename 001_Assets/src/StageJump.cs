/*
 * Shows floating texts above a stage character for HP, MP and OCP changes, misses and buff names.
 * Each jump is its own StageJump component on the character's object. A SetData overload or
 * SetBufferText creates a hidden label under the object, sets its text and colors, and fixes a
 * stage-space anchor and a start time. Update then moves the label along an arc in UI space, fades
 * it and removes the component after 0.3 seconds, and OnDestroy takes the label with it. Start
 * times, and the heights of buff texts, are staggered by how many jumps the object already has.
 */
using System;
using System.Linq;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.Game.AttribSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Utilities;
using UnityEngine;

/// <summary>
/// 伤害弹出文字
/// </summary>
public class StageJump : MonoBehaviour {
	/// <summary>
	/// Interval is the progress at which fading begins; a third of it is the start delay added for
	/// each jump already present.
	/// </summary>
	protected const float Interval = 0.6f;
	protected const float Show = 0.5f;
	protected const float OverlapAddHeight = 7f;

	private static readonly Color NormalTopColor = Color.white;
	private static readonly Color NormalBottomColor = Color.white;
	private static readonly Color WeakTopColor = Colors.FromUInt32(0xFFFFB500);
	private static readonly Color WeakBottomColor = Colors.FromUInt32(0xFFF00303);
	private static readonly Color GuardTopColor = Colors.FromUInt32(0xFF83F9FF);
	private static readonly Color GuardBottomColor = Colors.FromUInt32(0xFF3C79F2);
	private static readonly Color HealTopColor = Colors.FromUInt32(0xFFFFFFC0);
	private static readonly Color HealBottomColor = Colors.FromUInt32(0xFFA5F44C);
	private static readonly Color CriticalTopColor = Colors.FromUInt32(0xFFFFFFFF);
	private static readonly Color CriticalBottomColor = Colors.FromUInt32(0xFFEEC537);

	/// <summary>
	/// Loaded once in Awake and shared by every jump; LoadTextLabel puts it on digit-only labels.
	/// </summary>
	protected static UIFont DamageFont;

	protected UILabel m_Text;
	protected float m_Start;
	protected Vector3 m_Pos;

	/// <summary>
	/// 跳字开始时间，按已有跳字数量错开
	/// </summary>
	protected float DefaultStartTime
	{
		// With three StageJump components on the object, this one starts (3 - 1) * 0.2 = 0.4
		// seconds after now.
		get { return Time.time + ((gameObject.GetComponents<StageJump>().Length - 1) * (Interval / 3)); }
	}

	/// <summary>
	/// 加载字体并限制跳字数量
	/// </summary>
	private void Awake()
	{	
		if(DamageFont == null) {
			DamageFont = Resources.Load<UIFont>("Font/damage/damage");
			if(DamageFont == null) {
				// A missing font throws, so no jump can be shown without it.
				throw new Exception("Can't load damage font");
			}
		}

		// Keeps at most eight jumps on the object; those past the eighth in the sorted, reversed
		// order are destroyed.
		gameObject.GetComponents<StageJump>()
			.OrderBy(c => c.DefaultStartTime)
			.Reverse()
			.Skip(8)
			.ForEach(Destroy);
	}

	/// <summary>
	/// 每帧刷新的更新
	/// </summary>
	protected void Update()
	{
		// Progress runs from 0 to 1 over 0.3 seconds and is negative before the staggered start
		// time.
		float progress = (Time.time - m_Start) / 0.3f;
		if(progress >= 1) {
			Destroy(this);
			return;
		}

		// The angle goes from 60 to 150 degrees, so the sine offset rises from about 52 to 60
		// units at 90 degrees and ends at 30; Mathf.Lerp clamps, so negative progress holds the
		// angle at 60.
		var angle = Mathf.Lerp(60, 150, progress) / 180 * Mathf.PI;
		var pos = StageObj.StageToUIPoint(m_Pos);
		// StageToUIPoint carries screen depth in z, and this clears it so the label sits on the UI
		// plane.
		pos.z = 0;
		if(GamePrefs.ShowJump && m_Text != null) {
			m_Text.transform.position = pos + new Vector3(0, 1, -1) * Mathf.Sin(angle) * 60;
			// The label stays opaque until progress 0.6 and then fades linearly, so at 0.8 alpha
			// is 0.5.
			m_Text.alpha = progress < Interval ? 1 : 1 - (progress - Interval) / 0.4f;
			if(!m_Text.isActiveAndEnabled) m_Text.SetActive(true);
		}
	}

	/// <summary>
	/// 当组建被摧毁
	/// </summary>
	protected void OnDestroy()
	{
		if(m_Text) {
			Destroy(m_Text.gameObject);
		}
	}

	/// <summary>
	/// 设置HP伤害
	/// </summary>
	/// <param name="protocol"></param>
	public void SetData(M2C_JumpHP protocol)
	{
		var setNormalColorFlag = false;
		if(GamePrefs.ShowJump) {
			m_Text = LoadTextLabel(true);
			// The color shows the sign, so only the magnitude is written.
			m_Text.text = Mathf.Abs(protocol.delta).ToString();
			
			// A positive delta is a heal; these colors are set without the white base color reset
			// that ApplyGradient does.
			if (protocol.delta > 0) {
				m_Text.gradientTop = HealTopColor;
				m_Text.gradientBottom = HealBottomColor;
			} else if (protocol.critical) {
				ApplyGradient(CriticalTopColor, CriticalBottomColor);
			} else {
				// Plain damage is colored further down only for monster targets; the flag stays
				// false when jumps are hidden, so m_Text is not used then.
				setNormalColorFlag = true;
			}
		}

		var si = GetComponent<StageChar>();
		m_Pos = si.transform.position + CalcStartPosition(si);
		m_Start = DefaultStartTime;

		var self = si as StageSelf;
		if(self != null) {
			// The player's HP display is refreshed on every HP jump, even when no text is shown.
			self.m_ExtraInfo.SetHPDisplay();
		}

		var monster = si as StageMonster;
		if(monster != null && setNormalColorFlag) {
			var attackerElement = (Element)protocol.attackerElement;
			var element = monster.m_MonsterData.MainElement;
			// The color follows how the monster's main element takes the attacker's element: Weak,
			// Guard, or anything else as normal.
			var result = element.HurtFrom(attackerElement);
			if(result == ElementRelation.Weak) {
				ApplyGradient(WeakTopColor, WeakBottomColor);
			} else if(result == ElementRelation.Guard) {
				ApplyGradient(GuardTopColor, GuardBottomColor);
			} else {
				ApplyGradient(NormalTopColor, NormalBottomColor);
			}
		}
	}

	private void ApplyGradient(Color top, Color bottom)
	{
		m_Text.color = Color.white;
		m_Text.gradientTop = top;
		m_Text.gradientBottom = bottom;
	}

	/// <summary>
	/// 设置MP恢复
	/// </summary>
	/// <param name="protocol"></param>
	public void SetData(M2C_JumpMP protocol)
	{
		if(GamePrefs.ShowJump) {
			m_Text = LoadTextLabel(true);
			m_Text.text = protocol.delta.ToString();
			m_Text.color = Colors.FromUInt32(0xFF68D3FF);
		}

		SetPosAndStartTime();
	}

	/// <summary>
	/// 设置OCP回复值
	/// </summary>
	/// <param name="protocol"></param>
	public void SetData(M2C_JumpOCP protocol)
	{
		if(GamePrefs.ShowJump) {
			m_Text = LoadTextLabel(true);
			m_Text.text = protocol.delta.ToString();
			m_Text.color = Colors.FromUInt32(0xFF49FFA3);
		}

		SetPosAndStartTime();
	}

	/// <summary>
	/// 设定复合类型的跳字内容
	/// </summary>
	/// <param name="protocol">跳字的数据</param>
	public void SetData(M2C_JumpMulti protocol, byte JumpType)
	{
		if(GamePrefs.ShowJump) {
			m_Text = LoadTextLabel(true);
			// JumpType selects the delta: 0 is HP, 1 is MP and 2 is OCP; any other value keeps the
			// label text as loaded.
			switch(JumpType) {
			case 0:
					m_Text.text = protocol.HPdelta.ToString();
				if(protocol.HPdelta > 0) {
					ApplyGradient(HealTopColor, HealBottomColor);
				} else {
					ApplyGradient(NormalTopColor, NormalBottomColor);
				}
				break;
			case 1:
					m_Text.text = protocol.MPdelta.ToString();
				m_Text.color = Colors.FromUInt32(0xFF68D3FF);
				break;
			case 2:
					m_Text.text = protocol.OCPdelta.ToString();
				m_Text.color = Colors.FromUInt32(0xFF49FFA3);
				break;
			}
		}

		SetPosAndStartTime();
	}

	/// <summary>
	/// 设置可跳字时间和摆放位置
	/// </summary>
	private void SetPosAndStartTime()
	{
		var si = GetComponent<StageChar>();
		m_Pos = si.transform.position + CalcStartPosition(si);
		m_Start = DefaultStartTime;
	}

	/// <summary>
	/// 取得未命中原因的文字
	/// </summary>
	/// <param name="reason">未命中原因</param>
	private static String GetMissReasonText(M2C_MissReason reason)
	{
		switch(reason) {
		case M2C_MissReason.NotAnyHit :
			return "Miss";
		case M2C_MissReason.SummonLimit :
			return _STRING_.GetString(4323u);
		default :
			// Any other reason throws, so a new miss reason needs its own case here.
			throw new NotSupportedException(string.Format("Unknow M2C_MissReason: {0}", reason));
		}
	}

	/// <summary>
	/// 设置未命中
	/// </summary>
	/// <param name="protocol">協定</param>
	public void SetData(M2C_Miss protocol)
	{
		if(GamePrefs.ShowJump) {
			m_Text = LoadTextLabel(false);
			m_Text.text = GetMissReasonText(protocol.Reason);
			m_Text.color = Color.white;
		}

		SetPosAndStartTime();
	}

	/// <summary>
	/// 显示 Buff 文字
	/// </summary>
	/// <param name="displayText">文字内容</param>
	public void SetBufferText(String displayText)
	{
		// When jumps are off, the text is empty or the character has no height, the component
		// removes itself and shows nothing.
		if(!GamePrefs.ShowJump) {
			Destroy(this);
			return;
		}

		if(string.IsNullOrEmpty(displayText)) {
			Destroy(this);
			return;
		}

		var c = GetComponent<StageChar>();
		// 高度为 0 时不显示
		if(c.Height <= 0) {
			Destroy(this);
			return;
		}

		m_Text = LoadTextLabel(false);
		m_Text.name = "JumpBuff of " + displayText;
		m_Text.text = displayText;

		// 按已有跳字数量向上偏移，防止文字相互重叠
		int count = gameObject.GetComponents<StageJump>().Length - 1;
		// With two jumps already present, count is 2 and the text starts 14 units higher.
		m_Pos = c.transform.position + CalcStartPosition(c) + count * Vector3.up * OverlapAddHeight;
		m_Start = DefaultStartTime;
	}

	/// <summary>
	/// 计算起始位置偏移
	/// </summary>
	/// <returns>位移向量表达</returns>
	private static Vector3 CalcStartPosition(StageChar c)
	{
		// The anchor height is the smaller of the target's and the player's height, unless the
		// target is the player or there is no player; a target of 30 with a player of 20 gives 20.
		if(StageSelf.g_Instance == null || c == StageSelf.g_Instance || c.Height < StageSelf.g_Instance.Height) {
			return Vector3.up * c.Height;

		} else {
			return Vector3.up * StageSelf.g_Instance.Height;
		}
	}

	/// <summary>
	/// 加载文字控件
	/// </summary>
	/// <returns></returns>
	private UILabel LoadTextLabel(bool digitalOnly)
	{
		var jump = DataLoadManager.Instance.LoadUI<UILabel>("Stage/JumpHP", true);
		// The label is parented under the character and stays inactive until Update has positioned
		// it.
		jump.transform.parent = transform;
		jump.SetActive(false);
		// Only numeric jumps use the damage font; miss and buff texts keep the prefab's font.
		if(digitalOnly) {
			jump.font = DamageFont;
		}


		return jump;
	}
}
