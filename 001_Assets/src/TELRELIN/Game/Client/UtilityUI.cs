/*
 * Static helpers for NGUI widgets and display text. They set job-icon and element-frame sprite
 * names, tint a widget gray, turn purchase-link result codes into localized strings, and format a
 * time span as a localized count of days, hours or minutes. All text comes from the _STRING_ table
 * by numeric ID.
 */
using System;
using TELRELIN.Client;
using TELRELIN.GameData;
using UnityEngine;

namespace TELRELIN.Game.Client
{
	/// <summary>
	/// ui工具集合
	/// </summary>
	public static class UtilityUI
	{
		#region 职业
		/// <summary>
		/// 设置图片为职业图标
		/// </summary>
		public static void SetJobIcon(UISprite jobIcon, uint jobID, bool loadAtlas = true)
		{
			if (jobIcon == null)
			{
				return;
			}
			if (loadAtlas)
			{
				// With loadAtlas false the sprite keeps its current atlas, which must already
				// contain the job sprites.
				jobIcon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1", false);
			}
			// The ID is padded to at least three digits, e.g. 7 gives "job007" and 1234 gives
			// "job1234".
			jobIcon.spriteName = "job" + jobID.ToString("000");
			jobIcon.SetActive(true);
		}
		#endregion
		#region 元素
		/// <summary>
        /// 设置元素框
        /// </summary>
        public static void SetItemElement(UISprite sprite, _ITEM_ itemSetting)
        {
            if (sprite == null)
            {
                return;
            }
            // The element value is offset by 23 and padded to four digits, e.g. element 2 gives
            // "BGFrame0025"; itemSetting must not be null.
            sprite.spriteName = string.Format("BGFrame{0:D4}", 23 + itemSetting.cMainElement);
        }
		#endregion
		#region 灰化
		/// <summary>
		/// 灰化
		/// </summary>
		public static void SetGrayOne(GameObject go, bool isGray)
		{
			UIWidget wi = go.GetComponent<UIWidget>();
			if (wi != null)
			{
				if (isGray)
				{
					// Graying multiplies the current color, so repeated calls darken it further;
					// clearing sets plain white rather than restoring an earlier tint, and objects
					// without a UIWidget are left unchanged.
					wi.color *= Color.gray;
				}
				else
				{
					wi.color = Color.white;
				}
			}
		}
		#endregion
		#region 充值
		/// <summary>
		/// 充值错误转换
		/// </summary>
		public static string LinkErrorToMessage(LinkErrorHandle.ResultCode resultCode)
		{
			// Each listed code maps to one fixed string ID.
			switch (resultCode)
			{
				case LinkErrorHandle.ResultCode.ERROR_NETWORK:
					{
						return _STRING_.GetString(9800);
					}
				case LinkErrorHandle.ResultCode.ERROR_SERVER:
					{
						return _STRING_.GetString(9801);
					}
				case LinkErrorHandle.ResultCode.CANCELED:
					{
						return _STRING_.GetString(9803);
					}
				case LinkErrorHandle.ResultCode.ERROR_INVALID_RESPONSE:
					{
						return _STRING_.GetString(9804);
					}
				case LinkErrorHandle.ResultCode.UNAVAILABLE_SERVER_SETTING:
					{
						return _STRING_.GetString(9805);
					}
				case LinkErrorHandle.ResultCode.ERROR_NOT_FOUND:
					{
						return _STRING_.GetString(9806);
					}
				case LinkErrorHandle.ResultCode.ERROR_PURCHASE_INCORRECT:
					{
						return _STRING_.GetString(9807);
					}
				case LinkErrorHandle.ResultCode.ERROR_RETRY_LIMIT_EXCEEDED:
					{
						return _STRING_.GetString(9808);
					}
				case LinkErrorHandle.ResultCode.ERROR_GAME_SERVER_DELIVER_FAILED:
					{
						return _STRING_.GetString(9809);
					}
				case LinkErrorHandle.ResultCode.ERROR_DIFFERENT_LINK_AUTH_TOKEN:
					{
						return _STRING_.GetString(9810);
					}
				case LinkErrorHandle.ResultCode.ERROR_FETCH_ITEM_FAILED:
					{
						return _STRING_.GetString(9811);
					}
				case LinkErrorHandle.ResultCode.ERROR_UNKNOWN:
					{
						return _STRING_.GetString(9812);
					}
				case LinkErrorHandle.ResultCode.ERROR_GOOGLE_PURCHASE_FAILURE:
					{
						return _STRING_.GetString(9813);
					}
				case LinkErrorHandle.ResultCode.ERROR_NO_LINK_AUTH_TOKEN:
					{
						return _STRING_.GetString(9814);
					}
				case LinkErrorHandle.ResultCode.ERROR_LOGIN_EXTERNAL_SERVER:
					{
						return _STRING_.GetString(9815);
					}
				case LinkErrorHandle.ResultCode.ERROR_EMPTY_INAPP_RECEIPT:
					{
						return _STRING_.GetString(9816);
					}
				case LinkErrorHandle.ResultCode.ERROR_APPLE_PURCHASE_FAILURE:
					{
						return _STRING_.GetString(9817);
					}
				case LinkErrorHandle.ResultCode.UNAVAILABLE_CHILD_WITHOUT_PARENT:
					{
						return _STRING_.GetString(301);
					}
				case LinkErrorHandle.ResultCode.UNAVAILABLE_CLIENT_SETTING:
					{
						return _STRING_.GetString(302);
					}
				case LinkErrorHandle.ResultCode.ERROR_PROCESS_CONFLICTED:
					{
						return _STRING_.GetString(303);
					}
			}

			// Codes without a case fall back to string 9002 joined by '-' to the enum name.
			return _STRING_.GetString(9002) + "-" + resultCode.ToString();
		}
		#endregion

		#region 时间
		public static string TimeSpanToMessage(TimeSpan ts)
		{
			uint formatStringId; int count;
			// The largest unit of at least one is chosen and its count floored: 1.5 days gives
			// 7004 with 1, 3 h 20 min gives 7003 with 3, 45 min gives 7002 with 45, and anything
			// under a minute gives 0.
			if (ts.TotalDays >= 1)
			{
				formatStringId = 7004;
				count = Mathf.FloorToInt((float)ts.TotalDays);
			}
			else if (ts.TotalHours >= 1)
			{
				formatStringId = 7003;
				count = Mathf.FloorToInt((float)ts.TotalHours);
			}
			else
			{
				formatStringId = 7002;
				count = Mathf.FloorToInt((float)ts.TotalMinutes);
			}

			// Spans of 365 days or more give an empty string.
			return ts.TotalDays < 365 ? _STRING_.Format(formatStringId, count) : string.Empty;
		}
		#endregion
	}
}
