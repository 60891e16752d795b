/*
 * Drives a loading bar: setting Progress, expected from 0 to 1, updates the percent label, slides
 * and spins the indicator and fills the bar, while Create loads the prefab and places it under a
 * parent.
 */
using UnityEngine;
using TELRELIN;
using GameData = TELRELIN.GameData;

/// <summary>
/// 加载进度条
/// </summary>
public class LoagingProgress : MonoBehaviour
{
	public Transform IndicatorStartPoint;
	public Transform IndicatorEndPoint;
	public UISprite IndicatorIcon;
	public UISprite ProcessBar;

	string _String683 = string.Empty;

	public float Progress
	{

		set
		{
			// 高速化対応のため0.01単位にする
			Message.text = string.Format("{0:##0.00} %", value * 100f);

			var start = IndicatorStartPoint.position;
			var end = IndicatorEndPoint.position;
			IndicatorIcon.transform.position = Vector3.Lerp(start, end, value);
			// The spin follows the indicator's world x times five: start.x -2, end.x 2 and value
			// 0.75 give 1 × 5 = 5 degrees.
			var angle = Mathf.Lerp(start.x, end.x, value) * 5;
			IndicatorIcon.transform.localRotation = Quaternion.Euler(0, 0, angle);
			ProcessBar.fillAmount = value;
		}
	}

	public UILabel Message;

	/// <summary>
	/// モデルのロード数
	/// </summary>
	public UILabel LoadNumber;

	private string String683
	{
		get
		{
			return string.IsNullOrEmpty(_String683)
				? _String683 = GameData._STRING_.GetString(683)
				: _String683;
		}
	}

	public static LoagingProgress Create(Component parent, Vector3 position)
	{
		var wnd = DataLoadManager.Instance.LoadUI<LoagingProgress>("CalraRio/TitleWnd/LoagingProgress");
		wnd.InitializeTransform(parent, position);
		return wnd;
	}
}
