/*
 * Loads event rows, each holding a type, five integer parameters and six string parameters, and
 * gives each row a typed reader over those parameters. Each row's key is its id shifted left 8
 * bits plus a running child index, so one id stands for an ordered group of up to 255 rows. Load
 * resets the key counter and hands the key function to the base loader. Range later fetches a
 * whole group by the key span of its id. Params builds the subclass that matches EventType, and
 * each subclass maps named properties onto fixed slots of nParam and pParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.GameData {
	// イベントの管理クラス
	public sealed class _EVENT_ : _GAME_SETTING_<_EVENT_> {
		/// <summary>
		/// The composed key: the upper bits hold the event id and the low byte holds the row's
		/// position in its group.
		/// </summary>
		public uint key;
		/// <summary>
		/// The type is read as a byte, and members count up from None = 0 in declaration order, so
		/// inserting a member shifts the meaning of every later stored value; Num comes last.
		/// </summary>
		public enum Type {
			None = 0,
			Dialog,						// ダイアログ
			Option,						// チョイスダイアログ
			CondAlign,					// カルマチェック
			CondSex,					// 性別チェック
			CondItemSlot,				// アイテム装備スロット数チェック
			CondProb,					// 確率チェック
			ChangeMap,					// マップ移動
			Delay,						// 待機
			Effect,						// 演出
			CondEventVariable,			// イベント変数チェック
			SetEventVariable,			// イベント変数設定
			CondMoney,					// お金チェック
			AddMoney,					// お金更新
			CondJobLevel,				// 職業レベルチェック
			ModifyJob,					// 職業データ更新
			AddJobExp,					// 職業経験値更新
			CondItem,					// アイテムチェック
			MakeItem,					// アイテム作成
			CondQuest,					// クエストチェック
			AddQuest,					// クエスト作成
			CondBuff,					// バフチェック
			AddBuff,					// バフ消去/追加
			CondLeader,					// 人気度チェック
			CondPartner,				// 味方NPCチェック
			CondGen,					// 世代差分チェック
			SetGen,						// 世代差分セット
			CondObjEnable,				// 有効なオブジェクトチェック
			ObjEnable,					// オブジェクト有効化/無効化
			CondGuild,					// ギルド状態チェック
			CondGuildMaid,				// ギルドメイド所有チェック
			CondGuildLV,				// ギルドLVチェック
			CondGuildRoom,				// ギルド部屋所有チェック
			QuestList,					// クエスト一覧表示
			SetRaidReset,				// レイドリセット発動
			QuestCatch,					// 素材調達
			Tutorial,					// チュートリアル
			EventSelector,				// イベント分岐
			NPCShop,					// NPCショップ表示
			CondPreJob,					// プレ職業チェック
			OpenStore,					// ギルドの設置物/メイド倉庫を開く
			OpenSetOutlook,				// ギルドの着せ替えを開く
			FailQuest,					// クエスト失敗
			StartQuest,					// クエスト開始
			CondPartnerReady,			// 控え味方NPCチェック
			Equip,						// 装備
			RemoveEquipment,			// 装着解除
			SetMagicHotkeys,			// スキルショートカットセット
			ChangeJob,					// 上位職転職
			OpenNaming,					// 主人公命名
			CondStage,					// ステージ情報チェック
			DebugLog,					// デバッグログ
			PlayerLife,					// ライフ設定
			CameraMoving,				// カメラ強制移動
			MonsterAction,				// モンスター行動設定
			MonsterRevenge,				// モンスター復讐
			CondCurrentJob,				// 現在職業チェック
			EventExtra,					// 敵と戦えるORてきとたたかえないモード

			CondCharacterFlag,			// キャラクターのフラグをチェックする
			SummonForPlayer,			// プレイヤーキャラの近くに使い魔を召喚して制限時間を適用する

			SentEventToGroup,			// 指定グループIDのオブジェクトにEventListener.C_EventUseを送る

			SetStageClear,				// ステージクリア率を加算する

			Num,
		}
		
		// 各イベント固有パラメータ情報を抽出
		public class ParamsReader {
			/// <summary>
			/// The row this reader reads from. It is assigned by Params right after CreateReader.
			/// </summary>
			public _EVENT_ Setting { get; internal set; }

			public uint id {get{ return Setting.id;}}
			public uint key {get{ return Setting.key;}}
			
			public _EVENT_.Type EventType{get{return Setting.EventType;}}
			public int[] nParam{get{return Setting.nParam;}}
			public string[] pParam{get{return Setting.pParam;}}

			/// <summary>
			/// The constructor is internal, so only this assembly can create readers.
			/// </summary>
			internal ParamsReader() {}

			/// <summary>
			/// Splits the string parameter at index on the default separator and drops empty
			/// pieces. An empty string gives an empty array, and a non-numeric piece makes Parse
			/// throw.
			/// </summary>
			protected uint[] ReadStringParamAsUInt32Array(int index) {
				return pParam[index]
					.Split(_GAME_SETTING_.DefaultValueSeparator, StringSplitOptions.RemoveEmptyEntries)
					.Select(uint.Parse)
					.ToArray();
			}
			protected int[] ReadStringParamAsInt32Array(int index) {
				return pParam[index]
					.Split(_GAME_SETTING_.DefaultValueSeparator, StringSplitOptions.RemoveEmptyEntries)
					.Select(int.Parse)
					.ToArray();
			}
		}

		/// <summary>
		/// The reader cached by Params.
		/// </summary>
		ParamsReader _Params;

		// ダイアログ、オプション、各種ウィンドウ
		public Type EventType = (Type)GetByte("type");
		/// <summary>
		/// Holds five integer slots and six string slots. Reader properties index into these,
		/// nParam[0..4] and pParam[0..5].
		/// </summary>
		public int[] nParam = GetMultipleAttributeToIntArray("nparam", 5);
		public string[] pParam = GetMultipleAttributeToStringArray("pparam", 6);
		
		#region 原作のイベント処理システムの構造による制約
		
		// イベント処理システムではイベントはグループに分類されていて
		// あるイベントしか入っていないグループが何を表現しているべきか判定できない
		// なのでそれを補完しつつ、主キーとは別に一意なキーを
		// パラメータ値から作りグループが機能するようにしました
		//
		// ※このイベント処理システムを全廃する予定があるのなら、
		// 　ParamsReaderもCreateReaderの実装も全部無くしても良くて
		// 　↓のコードも消して良い。
		
		const uint GroupMax = 0xffffff;
		
		public _EVENT_() {
			// Copies the base class's m_Key, the key that the key function computes for this row.
			key = m_Key; 
		}
		
		/// <summary>
		/// None, OpenStore, OpenSetOutlook, OpenNaming, Num and any unlisted byte value fall to the
		/// default and get a plain ParamsReader with no typed properties.
		/// </summary>
		ParamsReader CreateReader() {
			switch(EventType) {
				case _EVENT_.Type.Dialog:					return new DialogEventParams();
				case _EVENT_.Type.Option:					return new OptionEventParams();
				case _EVENT_.Type.CondAlign:				return new CondAlignEventParams();
				case _EVENT_.Type.CondSex:					return new CondSexEventParams();
				case _EVENT_.Type.CondItemSlot:				return new CondItemSlotEventParams();
				case _EVENT_.Type.CondProb:					return new CondProbEventParams();
				case _EVENT_.Type.ChangeMap:				return new ChangeMapEventParams();
				case _EVENT_.Type.Delay:					return new DelayEventParams();
				case _EVENT_.Type.Effect:					return new EffectEventParams();
				case _EVENT_.Type.CondEventVariable:		return new CondEventVariableEventParams();
				case _EVENT_.Type.SetEventVariable:			return new SetEventVariableEventParams();
				case _EVENT_.Type.CondMoney:				return new CondMoneyEventParams();
				case _EVENT_.Type.AddMoney:					return new AddMoneyEventParams();
				case _EVENT_.Type.CondJobLevel:				return new CondJobLevelEventParams();
				case _EVENT_.Type.ModifyJob:				return new ModifyJobEventParams();
				case _EVENT_.Type.AddJobExp:				return new AddJobExpEventParams();
				case _EVENT_.Type.CondItem:					return new CondItemEventParams();
				case _EVENT_.Type.MakeItem:					return new MakeItemEventParams();
				case _EVENT_.Type.CondQuest:				return new CondQuestEventParams();
				case _EVENT_.Type.AddQuest:					return new AddQuestEventParams();
				case _EVENT_.Type.FailQuest:				return new FailQuestEventParams();
				case _EVENT_.Type.StartQuest:				return new StartQuestEventParams();
				case _EVENT_.Type.CondBuff:					return new CondBuffEventParams();
				case _EVENT_.Type.AddBuff:					return new AddBuffEventParams();
				case _EVENT_.Type.CondLeader:				return new CondLeaderEventParams();
				case _EVENT_.Type.CondPartner:				return new CondPartnerEventParams();
				case _EVENT_.Type.CondGen:					return new CondGenEventParams();
				case _EVENT_.Type.SetGen:					return new SetGenEventParams();
				case _EVENT_.Type.CondObjEnable:			return new CondObjEnableEventParams();
				case _EVENT_.Type.ObjEnable:				return new ObjEnableEventParams();
				case _EVENT_.Type.CondGuild:				return new CondGuildEventParams();
				case _EVENT_.Type.CondGuildMaid:			return new CondGuildMaidEventParams();
				case _EVENT_.Type.CondGuildLV:				return new CondGuildLVEventParams();
				case _EVENT_.Type.CondGuildRoom:			return new CondGuildRoomEventParams();
				case _EVENT_.Type.QuestList:				return new QuestListEventParams();
				case _EVENT_.Type.SetRaidReset:				return new SetRaidResetEventParams();
				case _EVENT_.Type.QuestCatch:				return new QuestCatchEventParams();
				case _EVENT_.Type.Tutorial:					return new TutorialEventParams();
				case _EVENT_.Type.EventSelector:			return new EventSelectorEventParams();
				case _EVENT_.Type.NPCShop:					return new EventNPCShopEventParams();
				case _EVENT_.Type.CondPreJob:				return new CondPreJobEventParams();
				case _EVENT_.Type.CondPartnerReady:			return new CondPartnerReadyEventParams();
				case _EVENT_.Type.Equip:					return new EquipEventParams();
				case _EVENT_.Type.RemoveEquipment:			return new RemoveEquipmentEventParams();
				case _EVENT_.Type.SetMagicHotkeys:			return new SetMagicHotkeysEventParams();
				case _EVENT_.Type.ChangeJob:				return new ChangeJobEventParams();
				case _EVENT_.Type.CondStage:				return new CondStageEventParams();
				case _EVENT_.Type.DebugLog:					return new DebugLogEventParams();
				case _EVENT_.Type.PlayerLife:				return new PlayerLifeEventParams();
				case _EVENT_.Type.CameraMoving:				return new CameraMovingEventParams();
				case _EVENT_.Type.MonsterAction:			return new MonsterActionEventParams();
				case _EVENT_.Type.MonsterRevenge:			return new MonsterRevengeEventParams();
				case _EVENT_.Type.CondCurrentJob:			return new CondCurrentJobEventParams();
				case _EVENT_.Type.EventExtra:				return new EventExtraEventParams();
				
				case _EVENT_.Type.CondCharacterFlag:		return new CondCharacterFlagEventParams();
				case _EVENT_.Type.SummonForPlayer:			return new SummonForPlayerEventParams();
				
				case _EVENT_.Type.SentEventToGroup:			return new SentEventToGroupEventParams();
				
				case _EVENT_.Type.SetStageClear:			return new SetStageClearEventParams();
				
				default:									return new ParamsReader();
			}
		}
		#endregion

		// 各イベント固有パラメータを参照
		public ParamsReader Params {
			get {
				// 通常 _Params は Valid == true のインスタンスの状態で参照される
				// し、（Validでイベント変数参照が引かれ、展開されたイベントの参照が出来る）_Params = null初期値から
				// 行う見込みは無いはず
				// そうした場合 _Params のSetting がイベント変数展開前のものになり
				// 無効値になる可能性があった事に注意してください
				if( Valid && _Params != null ) {
					// The cached reader is reused only while the row is Valid. Otherwise every
					// access builds a new reader and caches it again.
					return _Params;
				}

				
				_Params = CreateReader();
				_Params.Setting = this;
				return _Params;
			}
		}
		public uint Group {
			get{
				// Recovers the event id from the key; for example, key 0x502 gives group 5.
				return key >> 8;
			}
		}
		static uint m_qLastKey = 0;
		/// <summary>
		/// Rows are numbered in load order. Row ids 5, 5, 5 get keys 0x500, 0x501 and 0x502, and a
		/// different id starts again at index 0. Rows with the same id must therefore be adjacent,
		/// since a later non-adjacent row with that id restarts at 0x500.
		/// </summary>
		static _GAME_SETTING_<uint, _EVENT_>.KeyFunc m_KeyFunc = (out uint key) => {
			var id = key = _EVENT_.GetUInt("id");
			// An id of 0xffffff or more is refused, because shifting it left 8 bits would lose its
			// upper bits.
			if(key >= GroupMax) {
				throw new System.Exception("_EVENT_ id too big, id="+id);
			}
			key = (key << 8);	// unsigned int段にキーシフトビットを入れる
			// Id 0 gives key 0, which is reported to the loader as false.
			if(key == 0) return false;

			if((m_qLastKey >> 8) == (key >> 8)) {
				key = (m_qLastKey = m_qLastKey + 1);
			} else {
				m_qLastKey = key;
			}
			// 分岐キーが255に達した場合にエラー
			if((m_qLastKey & 0xff) >= 0xff) {
				throw new System.Exception("_EVENT_ have too many children, id="+id);
			} 
			return true;
		};
		
		public static void Load(List<Dictionary<string, string>> Data_list) {
			if(Data_list == null){return;}

			// Without this reset, the first row could be numbered as a continuation of the last
			// group from a previous load.
			m_qLastKey = 0;
			_EVENT_.Load(
				Data_list,
				m_KeyFunc,	// _EVENT_の読み込み時に発動させてキーを取得する
				() => new _EVENT_()
			);
		}
		
		///指定idのイベント( _EVENT_.id ) を取得
		public static List<_EVENT_> Range(uint id){
			// For id 5 the bounds are 0x500 and 0x5FF, covering every child key of that id.
			return RangeData(id << 8, (((id+1) << 8)-1));
		}
	}

	//----ここから先はイベント固有のパラメータクラス----
	
	// ダイアログ
	public class DialogEventParams :_EVENT_.ParamsReader {
	
		public int AutoMillSec {get{return nParam[0];}}
		/// <summary>
		/// True only for exactly 1. Hazy, by contrast, is true for any positive value.
		/// </summary>
		public bool HideBlackMask{get{return 1 == nParam[1];}}
		/// <summary>
		/// Truncated to a byte, so 300 becomes 44.
		/// </summary>
		public byte PlayerCharacterEmotion {get{return (byte)nParam[2];}}
		public bool Hazy {get{return nParam[3] > 0;}}
		public bool KeepDialogWnd {get{return 1 == nParam[4];}}
		
		public string Name {get{return pParam[0];}}
		public string Content {get{return pParam[1];}}
		public string Atlas {get{return pParam[2];}}
		public string Sprite {get{return pParam[3];}}
		public string Emot {get{return pParam[4];}}
		public string Voice {get{return pParam[5];}}
	}
	
	// チョイスダイアログ
	public class OptionEventParams :_EVENT_.ParamsReader {
		/// <summary>
		/// Each event id goes with the option text of the same number, Option1 to Option3.
		/// </summary>
		public int Event1{get{return nParam[0];}}
		public int Event2{get{return nParam[1];}}
		public int Event3{get{return nParam[2];}}
		public string Name {get{return pParam[0];}}
		public string Content {get{return pParam[1];}}
		public string Option1 {get{return pParam[2];}}
		public string Option2 {get{return pParam[3];}}
		public string Option3 {get{return pParam[4];}}
	}
	
	public class CondAlignEventParams :_EVENT_.ParamsReader {
		public int EventNone{get{return nParam[0];}}
		public int Event1{get{return nParam[1];}}
		public int Event2{get{return nParam[2];}}
	}
	public class CondSexEventParams :_EVENT_.ParamsReader {
		public int EventGirl{get{return nParam[0];}}
		public int EventBoy{get{return nParam[1];}}
	}
	public class CondItemSlotEventParams :_EVENT_.ParamsReader {
		public int EventLess{get{return nParam[0];}}
		public int EventEqual{get{return nParam[1];}}
		public int EventGreater{get{return nParam[2];}}
		public int EventSlot{get{return nParam[3];}}
	}
	public class CondProbEventParams :_EVENT_.ParamsReader {
		public int EventSuccess{get{return nParam[0];}}
		public int EventFail{get{return nParam[1];}}
		public int Prob{get{return nParam[2];}}// 0~100
	}
	public class ChangeMapEventParams :_EVENT_.ParamsReader {
		public uint Stage{get{return (uint) nParam[0];}}
		public byte Tag{get{return (byte)nParam[1];}}
		/// <summary>
		/// Any nonzero value includes the party.
		/// </summary>
		public bool IsIncludeParty{get{return nParam[2]!=0;}}
		public int EventFail{get{return nParam[3];}}
		/// <summary>
		/// Inverted: a value of 0 means the quest check is on, and any other value turns it off.
		/// </summary>
		public bool IsCheckQuest{get{return nParam[4]==0;}}
	}
	public class DelayEventParams :_EVENT_.ParamsReader {
		public int MSec{get{return nParam[0];}}
	}
	public class EffectEventParams :_EVENT_.ParamsReader {
		public uint Effect{get{return (uint)nParam[0];}}
	}
	public class CondEventVariableEventParams :_EVENT_.ParamsReader {
		public int EventLess{get{return nParam[0];}}
		public int EventEqual{get{return nParam[1];}}
		public int EventGreater{get{return nParam[2];}}
		public int Value{get{return nParam[3];}}
		/// <summary>
		/// DefaultValue and Name sit alongside the three branch events, Name in pParam[0].
		/// </summary>
		public int DefaultValue{get{return nParam[4];}}
		public string Name{get{return pParam[0];}}
	}
}
