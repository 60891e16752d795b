/*
 * Describes a pet row whose fields are read from the settings columns as each instance is built.
 * The row holds the pet's model, scale, size, starting experience, base attributes and three lists
 * of skill ids.
 */
using TELRELIN.Game.CharacterSystem;

namespace TELRELIN.GameData
{
    public sealed class _PET_ : _GAME_SETTING_<_PET_>
    {
        // 名稱
        public string pName = GetString("name");
        // 模型檔名
        public string pModel = GetString("model");
        // 立繪放大率
        public float fPetAlbumScale = GetFloat("album_scale", 1.0f);
        // 模型放大率
        public float fPetModelScale = GetFloat("model_scale", 1.0f);

        // 色表位移值
        public uint uColor = GetUInt("color");
        // 種族
        public CharacterRace Race = (CharacterRace)GetByte("race");

        // 單一尺寸
        public float fRange = GetFloat("range", _MONSTER_.DEFAULT_RANGE);

        // 初始經驗值
        public uint uExp = GetUInt("exp");

        // 基礎屬性
        public uint[] uAttr = GetUIntArray("attrib");

        // 攻擊技能
        public uint[] uAttackSkill = GetUIntArray("attack_skill");
        // 治療技能
        public uint[] uHealSkill = GetUIntArray("heal_skill");
        // 輔助技能
        public uint[] uAssistSkill = GetUIntArray("assist_skill");
    }
}
