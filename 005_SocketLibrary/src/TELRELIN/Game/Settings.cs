/*
 * Gathers one static container per game setting type and runs bulk clear, XML load and binary pack
 * and unpack over all of them. XML can be read folder-wide through each type's ReadXmlDirectory,
 * or file by file through AllXmlFileLoad, which pairs each type's XML parser with its container's
 * Load. PackSerializationFile loads a folder, writes each type in turn to one wrapped binary
 * stream and then clears every container; LoadSerializationFile reads a packed file back with the
 * reader list. The writer and reader lists have to stay aligned entry for entry, and every
 * container needs a line in ClearAll and an entry in each list.
 */
using TELRELIN.Utilities;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.BuffSystem;
using TELRELIN.Game.CheckInSystem;
using TELRELIN.Game.DrawCardSystem;
using TELRELIN.Game.EffectSystem;
using TELRELIN.Game.EquipSystem;
using TELRELIN.Game.EventSystem;
using TELRELIN.Game.FeatSystem;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.JobSystem;
using TELRELIN.Game.MagicSystem;
using TELRELIN.Game.MonsterSystem;
using TELRELIN.Game.PetSystem;
using TELRELIN.Game.QuestSystem;
using TELRELIN.Game.RewardSystem;
using TELRELIN.Game.StageSyatem;
using TELRELIN.Game.TutorialSystem;
using TELRELIN.Game.WalletSystem;
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using BinarySerializer = TELRELIN.Settings.Serialization.SettingIO.BinarySerializer;
using System.Collections.Generic;
using System;
using System.IO;

namespace TELRELIN.Game
{
	/// <summary>
	/// All containers are static readonly fields, so the whole process shares one set. Static
	/// initializers run in textual order, and AllXmlFileLoad builds delegates from container
	/// instances such as Reserved.Load, so the container fields must stay declared above that array
	/// or delegate creation fails on a null instance. Inside this class the name String means the
	/// String field, not System.String, which is why String.Load in AllXmlFileLoad resolves to the
	/// container.
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// 各游戏数据分系统策划进行开发.
		/// 本文件记录了各分系统的  配置管理对象, xml读取解析方法, 数据读取方法.
		/// 
		/// 包含:
		/// 	各参数的获取方式
		/// 	字符串
		/// 	保留字符
		/// 	屏蔽词
		/// 	时限条件
		/// 	web地址
		/// 	经验系统
		/// 	角色属性系统
		/// 	buff系统
		/// 	签到系统
		/// 	抽奖系统
		/// 	抽奖系统道具
		/// 	活动系统
		/// 	感官系统
		/// 	感官系统步骤
		/// 	职业系统
		/// 	职业系统职业
		/// 	伙伴系统
		/// 	奖励系统
		/// 	新手引导系统
		/// 	钱包系统
		/// 	关卡系统
		/// 	关卡系统场景物件
		/// 	武草系统
		/// 	武草系统武器灵宠
		/// 	武草系统武器等级
		/// 	装备系统
		/// 	装备系统装备替换武器灵宠技能
		/// 	任务系统
		/// 	任务外挂系统
		/// 	任务奖励系统
		/// 	任务状态系统
		/// 	AI系统
		/// 	怪物系统
		/// 	商店系统兑换物品
		/// 	商店系统
		/// 	道具系统
		/// 	道具配置掉落
		/// 	NPC商店配置
		/// </summary>

		#region FTS

		/// <summary>
		/// 对应:  Misc/string.xml
		/// </summary>
		public static readonly StringSetting.Container String = new StringSetting.Container();

		/// <summary>
		///  对应: Misc/reserved.xml
		/// </summary>
		public static readonly ReservedSetting.Container Reserved = new ReservedSetting.Container();

		/// <summary>
		/// 对应: Misc/filter.xml
		/// </summary>
		public static readonly FilterSetting.Container Filter = new FilterSetting.Container();

		/// <summary>
		/// 对应: Misc/time_limit.xml
		/// </summary>
		public static readonly TimeLimitSetting.Container TimeLimit = new TimeLimitSetting.Container();

		/// <summary>
		/// 对应: Misc/url.xml 
		/// </summary>
		public static readonly UrlSetting.Container Url = new UrlSetting.Container(); 

		#endregion

		/// <summary>
		/// 对应; Exp/exp.xml
		/// </summary>
		public static readonly ExpSetting.Container Exp = new ExpSetting.Container();

		/// <summary>
		/// 角色属性系统
		/// 对应; Attribute/attrib.xml
		/// </summary>
		public static readonly AttribSetting.Container Attrib = new AttribSetting.Container();

		/// <summary>
		/// buff信息
		/// 对应; Buff/buff.xml
		/// </summary>
		public static readonly BuffSetting.Container Buff = new BuffSetting.Container();

		/// <summary>
		/// 签到系统
		/// 对应; CheckInSystem/month.xml
		/// </summary>
		public static readonly MonthSetting.Container Month = new MonthSetting.Container();


		/// <summary>
		/// 抽奖系統
		/// 对应; DrawCardSystem/drawcard.xml
		/// </summary>
		public static readonly DrawcardSetting.Container Drawcard = new DrawcardSetting.Container();

		/// <summary>
		/// 活动系统
		/// 对应; EventSystem/event.xml
		/// 
		/// 备注:
		/// Group = 1 : 是每日任务
		/// 
		/// </summary>
		public static readonly EventSetting.Container Event = new EventSetting.Container();

		/// <summary>
		/// 感官系统
		/// 对应; FeatSystem/feat.xml
		/// </summary>
		public static readonly FeatSetting.Container Feat = new FeatSetting.Container();

		/// <summary>
		/// 感官步骤系统
		/// 对应; FeatSystem/featstep.xml
		///  </summary>
		public static readonly FeatstepSetting.Container Featstep = new FeatstepSetting.Container();

		/// <summary>
		/// 职业系统
		/// 对应; Job/job.xml
		/// </summary>
		public static readonly JobSetting.Container Job = new JobSetting.Container();

		/// <summary>
		/// 职业系统的職業
		/// 对应; Job/jobbuff.xml
		///  </summary>
		public static readonly JobBuffSetting.Container JobBuff = new JobBuffSetting.Container();

		/// <summary>
		/// 伙伴系统
		/// 对应; Pet/pet.xml
		/// </summary>
		public static readonly PetSetting.Container Pet = new PetSetting.Container();

		/// <summary>
		/// 奖励系统
		/// 对应; Reward/award.xml
		/// </summary>
		public static readonly AwardSetting.Container Award = new AwardSetting.Container();

		/// <summary>
		///新手引导系统
		/// 对应; Tutorial/tutorial.xml
		/// </summary>
		public static readonly TutorialSetting.Container Tutorial = new TutorialSetting.Container();

		/// <summary>
		/// 钱包系统
		/// 对应; Wallet/iab.xml
		/// </summary>
		public static readonly IabSetting.Container Iab = new IabSetting.Container();

		/// <summary>
		/// 关卡系统
		/// 对应; Stage/stage.xml
		/// </summary>
		public static readonly StageSetting.Container Stage = new StageSetting.Container();

		/// <summary>
		/// 关卡系统场景物件
		/// 对应; Stage/object.xml
		/// </summary>
		public static readonly ObjectSetting.Container Object = new ObjectSetting.Container();

		/// <summary>
		/// 武草系统
		/// 对应; Magic/magic.xml
		/// </summary>
		public static readonly MagicSetting.Container Magic = new MagicSetting.Container();

		/// <summary>
		/// 武草系统武器强化消耗
		/// 对应; Magic/magicupgradecost.xml
		/// </summary>
		public static readonly MagicupgradecostSetting.Container Magicupgradecost = new MagicupgradecostSetting.Container();

		/// <summary>
		/// 效果系统
		/// </summary>
		public static readonly EffectSetting.Container Effect = new EffectSetting.Container();

		/// <summary>
		/// 装备系统装备替换
		/// 对应; Equip/equipskillreplace.xml
		/// </summary>
		public static readonly EquipSkillReplaceSetting.Container EquipSkillReplace = new EquipSkillReplaceSetting.Container();

		/// <summary>
		/// 任务系统
		/// 对应; Quest/quest.xml
		/// </summary>
		public static readonly QuestSetting.Container Quest = new QuestSetting.Container();

		/// <summary>
		/// 任务外挂系统
		/// 对应; Quest/questex.xml
		/// </summary>
		public static readonly QuestexSetting.Container Questex = new QuestexSetting.Container();

		/// <summary>
		/// 任务奖励系统
		/// 对应; Quest/questrwd.xml
		/// </summary>
		public static readonly QuestrwdSetting.Container Questrwd = new QuestrwdSetting.Container();

		/// <summary>
		/// 对应; Quest/questbuff.xml
		/// </summary>
		public static readonly QuestBuffSetting.Container QuestBuff = new QuestBuffSetting.Container();

		/// <summary>
		/// AI系统
		/// 对应; MonsterSystem/ai.xml
		/// </summary>
		public static readonly AiSetting.Container Ai = new AiSetting.Container();

		/// <summary>
		/// 怪物系统
		/// 对应; MonsterSystem/monster.xml
		/// </summary>
		public static readonly MonsterSetting.Container Monster = new MonsterSetting.Container();

		/// <summary>
		/// 商店系统兑换物品
		/// 对应; item/exchange.xml
		/// </summary>
		public static readonly ExchangeSetting.Container Exchange = new ExchangeSetting.Container();

		/// <summary>
		/// 商店系统
		/// 对应; item/shop.xml
		/// </summary>
		public static readonly ShopSetting.Container Shop = new ShopSetting.Container();

		/// <summary>
		/// 道具系统
		/// 对应; item/item.xml
		/// </summary>
		public static readonly ItemSetting.Container Item = new ItemSetting.Container(); 

		/// <summary>
		/// 道具配置掉落
		/// 对应; ItemSystem/drop.xml
		/// </summary>
		public static readonly DropSetting.Container Drop = new DropSetting.Container();

		/// <summary>
		/// NPC商店配置
		/// 对应; ItemSystem/npcshop.xml
		/// </summary>
		public static readonly NpcshopSetting.Container Npcshop = new NpcshopSetting.Container();

		/// <summary>
		/// Calls Clear on each container in turn. A container added to the class needs a line here
		/// and an entry in each of the lists below, or it keeps its data after packing and is left
		/// out of loading.
		/// </summary>
		public static void ClearAll()
		{
			Settings.String.Clear();
			Settings.Reserved.Clear();
			Settings.Filter.Clear();
			Settings.TimeLimit.Clear();
			Settings.Url.Clear();
			Settings.Exp.Clear();
			Settings.Attrib.Clear();
			Settings.Buff.Clear();
			Settings.Month.Clear();
			Settings.Drawcard.Clear();
			Settings.Event.Clear();
			Settings.Feat.Clear();
			Settings.Featstep.Clear();
			Settings.Job.Clear();
			Settings.JobBuff.Clear();
			Settings.Pet.Clear();
			Settings.Award.Clear();
			Settings.Tutorial.Clear();
			Settings.Iab.Clear();
			Settings.Stage.Clear();
			Settings.Object.Clear();
			Settings.Magic.Clear();
			Settings.Magicupgradecost.Clear();
			Settings.Effect.Clear();
			Settings.EquipSkillReplace.Clear();
			Settings.Quest.Clear();
			Settings.Questex.Clear();
			Settings.Questrwd.Clear();
			Settings.QuestBuff.Clear();
			Settings.Ai.Clear();
			Settings.Monster.Clear();
			Settings.Exchange.Clear();
			Settings.Shop.Clear();
			Settings.Item.Clear();
			Settings.Drop.Clear();
			Settings.Npcshop.Clear();
		}

		/// <summary>
		/// Each entry is a static ReadXmlDirectory on a setting type that takes the folder path,
		/// and LoadXmlFolder calls them in this order. These lists are public, not readonly and
		/// typed as IEnumerable, so assigning another sequence changes what LoadXmlFolder,
		/// PackSerializationFile and LoadSerializationFile do.
		/// </summary>
		public static IEnumerable<Action<string>> AllXmlFolderReader = new Action<string>[]
		{
			StringSetting.ReadXmlDirectory,
			ReservedSetting.ReadXmlDirectory,
			FilterSetting.ReadXmlDirectory,
			TimeLimitSetting.ReadXmlDirectory,
			UrlSetting.ReadXmlDirectory,
			ExpSetting.ReadXmlDirectory,
			AttribSetting.ReadXmlDirectory,
			BuffSetting.ReadXmlDirectory,
			MonthSetting.ReadXmlDirectory,
			DrawcardSetting.ReadXmlDirectory,
			EventSetting.ReadXmlDirectory,
			FeatSetting.ReadXmlDirectory,
			FeatstepSetting.ReadXmlDirectory,
			JobSetting.ReadXmlDirectory,
			JobBuffSetting.ReadXmlDirectory,
			PetSetting.ReadXmlDirectory,
			AwardSetting.ReadXmlDirectory,
			TutorialSetting.ReadXmlDirectory,
			IabSetting.ReadXmlDirectory,
			StageSetting.ReadXmlDirectory,
			ObjectSetting.ReadXmlDirectory,
			MagicSetting.ReadXmlDirectory,
			MagicupgradecostSetting.ReadXmlDirectory,
			EffectSetting.ReadXmlDirectory,
			EquipSkillReplaceSetting.ReadXmlDirectory,
			QuestSetting.ReadXmlDirectory,
			QuestexSetting.ReadXmlDirectory,
			QuestrwdSetting.ReadXmlDirectory,
			QuestBuffSetting.ReadXmlDirectory,
			AiSetting.ReadXmlDirectory,
			MonsterSetting.ReadXmlDirectory,
			ExchangeSetting.ReadXmlDirectory,
			ShopSetting.ReadXmlDirectory,
			ItemSetting.ReadXmlDirectory,
			DropSetting.ReadXmlDirectory,
			NpcshopSetting.ReadXmlDirectory
		};

		/// <summary>
		/// 各設定的 xml 檔與其載入過程
		/// </summary>
		public static IEnumerable<XmlFileLoadProcess> AllXmlFileLoad = new XmlFileLoadProcess[]
		{
			XmlFileLoadProcess.Create<StringSetting>(SettingIO.ReadXml<StringSetting>, String.Load),
			XmlFileLoadProcess.Create<ReservedSetting>(SettingIO.ReadXml<ReservedSetting>, Reserved.Load),
			XmlFileLoadProcess.Create<FilterSetting>(SettingIO.ReadXml<FilterSetting>, Filter.Load),
			XmlFileLoadProcess.Create<TimeLimitSetting>(SettingIO.ReadXml<TimeLimitSetting>, TimeLimit.Load),
			XmlFileLoadProcess.Create<UrlSetting>(SettingIO.ReadXml<UrlSetting>, Url.Load),
			XmlFileLoadProcess.Create<ExpSetting>(SettingIO.ReadXml<ExpSetting>, Exp.Load),
			XmlFileLoadProcess.Create<AttribSetting>(SettingIO.ReadXml<AttribSetting>, Attrib.Load),
			XmlFileLoadProcess.Create<BuffSetting>(SettingIO.ReadXml<BuffSetting>, Buff.Load),
			XmlFileLoadProcess.Create<MonthSetting>(SettingIO.ReadXml<MonthSetting>, Month.Load),
			XmlFileLoadProcess.Create<DrawcardSetting>(SettingIO.ReadXml<DrawcardSetting>, Drawcard.Load),
			XmlFileLoadProcess.Create<EventSetting>(SettingIO.ReadXml<EventSetting>, Event.Load),
			XmlFileLoadProcess.Create<FeatSetting>(SettingIO.ReadXml<FeatSetting>, Feat.Load),
			XmlFileLoadProcess.Create<FeatstepSetting>(SettingIO.ReadXml<FeatstepSetting>, Featstep.Load),
			XmlFileLoadProcess.Create<JobSetting>(SettingIO.ReadXml<JobSetting>, Job.Load),
			XmlFileLoadProcess.Create<JobBuffSetting>(SettingIO.ReadXml<JobBuffSetting>, JobBuff.Load),
			XmlFileLoadProcess.Create<PetSetting>(SettingIO.ReadXml<PetSetting>, Pet.Load),
			XmlFileLoadProcess.Create<AwardSetting>(SettingIO.ReadXml<AwardSetting>, Award.Load),
			XmlFileLoadProcess.Create<TutorialSetting>(SettingIO.ReadXml<TutorialSetting>, Tutorial.Load),
			XmlFileLoadProcess.Create<IabSetting>(SettingIO.ReadXml<IabSetting>, Iab.Load),
			XmlFileLoadProcess.Create<StageSetting>(SettingIO.ReadXml<StageSetting>, Stage.Load),
			XmlFileLoadProcess.Create<ObjectSetting>(SettingIO.ReadXml<ObjectSetting>, Object.Load),
			XmlFileLoadProcess.Create<MagicSetting>(SettingIO.ReadXml<MagicSetting>, Magic.Load),
			XmlFileLoadProcess.Create<MagicupgradecostSetting>(SettingIO.ReadXml<MagicupgradecostSetting>, Magicupgradecost.Load),
			XmlFileLoadProcess.Create<EffectSetting>(SettingIO.ReadXml<EffectSetting>, Effect.Load),
			XmlFileLoadProcess.Create<EquipSkillReplaceSetting>(SettingIO.ReadXml<EquipSkillReplaceSetting>, EquipSkillReplace.Load),
			XmlFileLoadProcess.Create<QuestSetting>(SettingIO.ReadXml<QuestSetting>, Quest.Load),
			XmlFileLoadProcess.Create<QuestexSetting>(SettingIO.ReadXml<QuestexSetting>, Questex.Load),
			XmlFileLoadProcess.Create<QuestrwdSetting>(SettingIO.ReadXml<QuestrwdSetting>, Questrwd.Load),
			XmlFileLoadProcess.Create<QuestBuffSetting>(SettingIO.ReadXml<QuestBuffSetting>, QuestBuff.Load),
			XmlFileLoadProcess.Create<AiSetting>(SettingIO.ReadXml<AiSetting>, Ai.Load),
			XmlFileLoadProcess.Create<MonsterSetting>(SettingIO.ReadXml<MonsterSetting>, Monster.Load),
			XmlFileLoadProcess.Create<ExchangeSetting>(SettingIO.ReadXml<ExchangeSetting>, Exchange.Load),
			XmlFileLoadProcess.Create<ShopSetting>(SettingIO.ReadXml<ShopSetting>, Shop.Load),
			XmlFileLoadProcess.Create<ItemSetting>(SettingIO.ReadXml<ItemSetting>, Item.Load),
			XmlFileLoadProcess.Create<DropSetting>(SettingIO.ReadXml<DropSetting>, Drop.Load),
			XmlFileLoadProcess.Create<NpcshopSetting>(SettingIO.ReadXml<NpcshopSetting>, Npcshop.Load)
		};

		/// <summary>
		/// Each writer takes only the stream, so the data it writes must already be loaded. Buff,
		/// Feat, Tutorial, Stage, Magic, Quest and Monster use WriteGrouping, and the rest use
		/// Write. Entries are written back to back in this order, so adding or moving one changes
		/// the layout of every file packed afterwards.
		/// </summary>
		public static IEnumerable<Action<Stream>> AllSerializationSettingWriter = new Action<Stream>[]
		{
			BinarySerializer.Write<StringSetting>,
			BinarySerializer.Write<ReservedSetting>,
			BinarySerializer.Write<FilterSetting>,
			BinarySerializer.Write<TimeLimitSetting>,
			BinarySerializer.Write<UrlSetting>,
			BinarySerializer.Write<ExpSetting>,
			BinarySerializer.Write<AttribSetting>,
			BinarySerializer.WriteGrouping<BuffSetting>,
			BinarySerializer.Write<MonthSetting>,
			BinarySerializer.Write<DrawcardSetting>,
			BinarySerializer.Write<EventSetting>,
			BinarySerializer.WriteGrouping<FeatSetting>,
			BinarySerializer.Write<FeatstepSetting>,
			BinarySerializer.Write<JobSetting>,
			BinarySerializer.Write<JobBuffSetting>,
			BinarySerializer.Write<PetSetting>,
			BinarySerializer.Write<AwardSetting>,
			BinarySerializer.WriteGrouping<TutorialSetting>,
			BinarySerializer.Write<IabSetting>,
			BinarySerializer.WriteGrouping<StageSetting>,
			BinarySerializer.Write<ObjectSetting>,
			BinarySerializer.WriteGrouping<MagicSetting>,
			BinarySerializer.Write<MagicupgradecostSetting>,
			BinarySerializer.Write<EffectSetting>,
			BinarySerializer.Write<EquipSkillReplaceSetting>,
			BinarySerializer.WriteGrouping<QuestSetting>,
			BinarySerializer.Write<QuestexSetting>,
			BinarySerializer.Write<QuestrwdSetting>,
			BinarySerializer.Write<QuestBuffSetting>,
			BinarySerializer.Write<AiSetting>,
			BinarySerializer.WriteGrouping<MonsterSetting>,
			BinarySerializer.Write<ExchangeSetting>,
			BinarySerializer.Write<ShopSetting>,
			BinarySerializer.Write<ItemSetting>,
			BinarySerializer.Write<DropSetting>,
			BinarySerializer.Write<NpcshopSetting>
		};

		/// <summary>
		/// Must match the writer list position by position, in type and in grouping variant alike:
		/// the readers run one after another on one stream, each starting at whatever position the
		/// previous one left, so a reader out of place would read another type's bytes.
		/// </summary>
		public static IEnumerable<Action<Stream>> AllSerializationSettingReader = new Action<Stream>[]
		{
			BinarySerializer.Read<StringSetting>,
			BinarySerializer.Read<ReservedSetting>,
			BinarySerializer.Read<FilterSetting>,
			BinarySerializer.Read<TimeLimitSetting>,
			BinarySerializer.Read<UrlSetting>,
			BinarySerializer.Read<ExpSetting>,
			BinarySerializer.Read<AttribSetting>,
			BinarySerializer.ReadGrouping<BuffSetting>,
			BinarySerializer.Read<MonthSetting>,
			BinarySerializer.Read<DrawcardSetting>,
			BinarySerializer.Read<EventSetting>,
			BinarySerializer.ReadGrouping<FeatSetting>,
			BinarySerializer.Read<FeatstepSetting>,
			BinarySerializer.Read<JobSetting>,
			BinarySerializer.Read<JobBuffSetting>,
			BinarySerializer.Read<PetSetting>,
			BinarySerializer.Read<AwardSetting>,
			BinarySerializer.ReadGrouping<TutorialSetting>,
			BinarySerializer.Read<IabSetting>,
			BinarySerializer.ReadGrouping<StageSetting>,
			BinarySerializer.Read<ObjectSetting>,
			BinarySerializer.ReadGrouping<MagicSetting>,
			BinarySerializer.Read<MagicupgradecostSetting>,
			BinarySerializer.Read<EffectSetting>,
			BinarySerializer.Read<EquipSkillReplaceSetting>,
			BinarySerializer.ReadGrouping<QuestSetting>,
			BinarySerializer.Read<QuestexSetting>,
			BinarySerializer.Read<QuestrwdSetting>,
			BinarySerializer.Read<QuestBuffSetting>,
			BinarySerializer.Read<AiSetting>,
			BinarySerializer.ReadGrouping<MonsterSetting>,
			BinarySerializer.Read<ExchangeSetting>,
			BinarySerializer.Read<ShopSetting>,
			BinarySerializer.Read<ItemSetting>,
			BinarySerializer.Read<DropSetting>,
			BinarySerializer.Read<NpcshopSetting>
		};

		/// <summary>
		/// Calls every folder reader with the same path. Nothing is cleared first, and an exception
		/// from one reader stops the loop, so the types after it are left unread.
		/// </summary>
		public static void LoadXmlFolder(string xmlFolder)
		{
			foreach (var reader in AllXmlFolderReader)
				reader(xmlFolder);
		}

		/// <summary>
		/// Turns an XML folder into one binary file by loading, writing every type and then
		/// clearing. Because it fills and then empties the shared containers, calling it while the
		/// game relies on those containers leaves them empty afterwards.
		/// </summary>
		public static void PackSerializationFile(string xmlFolder, string filename)
		{
			// The writers below take only a stream, so this load is what supplies the data they
			// write.
			LoadXmlFolder(xmlFolder);
			// File.Create replaces any existing file of that name. The using blocks nest, so the
			// wrapper stream is disposed before the file stream under it.
			using (var fstream = File.Create(filename))
			using (var bstream = BinarySerializer.WarpWrite(fstream))
			{
				// The order follows AllSerializationSettingWriter, and LoadSerializationFile must
				// use a reader list in the same order to read the file back.
				foreach (var writer in AllSerializationSettingWriter)
					writer(bstream);
			}
		
			// Runs only when writing succeeds; if a writer throws, the loaded XML data stays in
			// the containers.
			ClearAll();
		}

		/// <summary>
		/// Fills the containers from a file made by PackSerializationFile. Nothing is cleared
		/// first, and the readers in AllSerializationSettingReader run in order on the wrapped
		/// stream.
		/// </summary>
		public static void LoadSerializationFile(string filename)
		{
			// File.OpenRead throws when the file does not exist.
			using (var fstream = File.OpenRead(filename))
			using (var bstream = BinarySerializer.WarpRead(fstream))
			{
				foreach (var reader in AllSerializationSettingReader)
					reader(bstream);
			}
		}
	}
}
