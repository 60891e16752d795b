// Stand-in for the game's account and map servers (not rebuilt): the player's pet. A pet card (an item of type Pet, its
// first parameter the _PET_ it holds) keeps its pet's level, revive time and AI in its custom text (DB_PET_ITEM_DATA);
// the pet that is out is the player's Pet (its id the card's, with its HP, MP, experience and repletion), its attributes
// the _ATTRIB_ row of its level within the pet's attrib range (the rule the pet window reads). Using a card calls its pet
// out (the one out goes back), using the card of the pet that is out calls it back, a dead pet's card is refused till
// its revive time, pet food fills it, the AI buttons set how it acts, a kill with the pet out gives it the monster's
// experience. There is no pet AI: the pet stands where it was called.
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		void PetAnswers()
		{
			On<C2M_PetAI>(PetAI);
		}

		/// <summary>The player's pet as the pet window reads it, filled from its card and the settings.</summary>
		static M2C_PetAttrib PetAttribOf(Player player)
		{
			M2C_PetAttrib pet = player.Pet;
			DB_ITEM_DATA card = player.Items.GetBagItemByUniqueID(pet.id);
			DB_PET_ITEM_DATA data = DB_PET_ITEM_DATA.Load(card);
			pet.dbitem = card;
			pet.pet = (uint)card.ItemData.uParam[0];
			pet.level = data.level;
			pet.ai = data.ai;
			pet.revive = data.revive;
			uint[] range = pet.PetData.uAttr;
			_ATTRIB_ attrib = range.Length == 0 ? null
				: _GAME_SETTING_<uint, _ATTRIB_>.GetData(range.Length == 1 ? range[0] : Math.Min(range[0] + pet.level - 1, range[1]));
			attrib = attrib ?? new _ATTRIB_();
			pet.power = attrib.Power;
			pet.max_hp = attrib[_ATTRIB_.Index.MAX_HP];
			pet.max_mp = attrib[_ATTRIB_.Index.MAX_MP];
			pet.attack = attrib[_ATTRIB_.Index.ATTACK];
			pet.defend = attrib[_ATTRIB_.Index.DEFEND];
			pet.magic_attack = attrib[_ATTRIB_.Index.MAGIC_ATTACK];
			pet.magic_defend = attrib[_ATTRIB_.Index.MAGIC_DEFEND];
			pet.hit = attrib[_ATTRIB_.Index.HIT];
			pet.dodge = attrib[_ATTRIB_.Index.DODGE];
			pet.critical = attrib[_ATTRIB_.Index.CRITICAL];
			return pet;
		}

		/// <summary>The player's pet (out and alive) as the stage shows it, standing where he stands.</summary>
		static M2C_Pet StagePetOf(Player player)
		{
			M2C_Pet pet = new M2C_Pet { pet = PetAttribOf(player).pet };
			pet.mobility.id = player.Pet.id;
			pet.mobility.from = player.PositionNow();
			pet.mobility.to = player.PositionNow();
			return pet;
		}

		static bool PetOut(Player player)
		{
			return player.Pet != null && player.Pet.hp > 0;
		}

		/// <summary>A pet card used: the pet that is out goes back; another card's pet comes out, whole and fed. A dead pet's
		/// card is refused till its revive time: the player gets his dead pet as it lies, its revive time with it.</summary>
		void UsePetCard(Session session, DB_ITEM_DATA card)
		{
			Player player = session.Player;
			DateTime revive = DB_PET_ITEM_DATA.Load(card).revive;
			if (revive > DateTime.Now)
			{
				Log("refused a pet card: the pet of item {0} revives at {1}", card.UniqID, revive);
				if (player.Pet != null && player.Pet.id == card.UniqID)
					Send(session, PetAttribOf(player));
				return;
			}
			bool same = PetOut(player) && player.Pet.id == card.UniqID;
			if (!same && _GAME_SETTING_<uint, _PET_>.GetData((uint)card.ItemData.uParam[0]) == null)
			{
				Log("no answer for a pet card: item {0} holds no pet of the settings", card.ItemID);
				return;
			}
			long back = PetOut(player) ? player.Pet.id : 0;
			player.Pet = null;
			if (!same)
			{
				// the new pet's attributes come first: the client drops its pet window with the pet whose attributes it holds
				player.Pet = new M2C_PetAttrib { id = card.UniqID };
				M2C_PetAttrib pet = PetAttribOf(player);
				_EXP_ exp = _GAME_SETTING_<uint, _EXP_>.GetData(pet.PetData.uExp);
				pet.exp = exp == null ? 0 : exp.GetExp(pet.level);
				pet.hp = pet.max_hp;
				pet.mp = pet.max_mp;
				pet.repletion = 100;
				Send(session, pet);
			}
			if (back != 0)
				SendStage(player.Stage, new M2C_MoveSegment { stage = player.Stage, removed = new[] { back } });
			if (!same)
				SendStage(player.Stage, new M2C_MoveSegment { stage = player.Stage, pets = new[] { StagePetOf(player) } });
		}

		/// <summary>The pet that is out shares its player's kill: its experience up by the monster's, its level (kept on its
		/// card) the one its experience column gives it; a new level brings its attributes again.</summary>
		void PetExp(Session session, long exp)
		{
			Player player = session.Player;
			M2C_PetAttrib pet = PetAttribOf(player);
			_EXP_ column = _GAME_SETTING_<uint, _EXP_>.GetData(pet.PetData.uExp);
			pet.exp += exp;
			byte level = column == null ? pet.level : column.FindLevel(pet.exp);
			Send(session, new M2C_UpdateEXP { target = pet.id, EXP = pet.exp, Lv = level });
			if (level <= pet.level)
				return;
			DB_PET_ITEM_DATA data = DB_PET_ITEM_DATA.Load(pet.dbitem);
			data.level = level;
			pet.dbitem.pCustom = data.ToString();
			Send(session, PetAttribOf(player));
		}

		/// <summary>Pet food used: the pet out eats one, its repletion up by the food's feed value (at most 100).</summary>
		void FeedPet(Session session, DB_ITEM_DATA food)
		{
			Player player = session.Player;
			if (!PetOut(player))
			{
				Log("no answer for pet food: the player has no pet out");
				return;
			}
			player.Pet.repletion = (byte)Math.Min(100, player.Pet.repletion + food.ItemData.PetFoodFeedValue);
			Send(session, new M2C_Items { items = new[] { player.Items.Take(food, 1) } });
			Send(session, PetAttribOf(player));
		}

		/// <summary>How the pet acts (follow, assist, aggressive), kept on its card.</summary>
		void PetAI(Session session, C2M_PetAI ai)
		{
			Player player = session.Player;
			if (player.Pet == null)
			{
				Log("no answer for {0}: the player has no pet out", ai.ID);
				return;
			}
			DB_ITEM_DATA card = player.Items.GetBagItemByUniqueID(player.Pet.id);
			DB_PET_ITEM_DATA data = DB_PET_ITEM_DATA.Load(card);
			data.ai = ai.ai;
			card.pCustom = data.ToString();
			player.Pet.ai = ai.ai;
			Send(session, new M2C_PetAI { ai = ai.ai });
		}
	}
}
