namespace TELRELIN.Game.BuffSystem
{
    using System;
    using System.Xml.Serialization;
    using TELRELIN.Settings;
    using TELRELIN.Settings.Serialization;

    /// <summary>
    /// Buff设定。
    /// </summary>
    [XmlSettingFile("buff.xml")]
    public sealed class BuffSetting : IndexableSettingGroup<uint, uint, BuffSetting>
    {
        /// <summary>
        /// 效果的编号
        /// </summary>
        [XmlAttribute]
        public uint id;

        /// <summary>
        /// 效果的名称
        /// </summary>
        [XmlAttribute]
        public string name;

        /// <summary>
        /// 效果显示类型
        /// </summary>
        [XmlAttribute]
        public BuffHitDisplay hit_display;

        /// <summary>
        /// 效果的图片
        /// </summary>
        [XmlAttribute]
        public string sprite;

        /// <summary>
        /// 效果的种类
        /// </summary>
        [XmlAttribute]
        public uint group;

        /// <summary>
        /// 效果等级
        /// </summary>
        [XmlAttribute]
        public byte level;

        /// <summary>
        /// 用于编辑器删除显示的特效
        /// </summary>
        [XmlAttribute]
        public uint effect;

        /// <summary>
        /// 消除条件，有攻击
        /// </summary>
        [XmlAttribute]
        public YesNo attack;

        /// <summary>
        /// 消除条件，被伤害
        /// </summary>
        [XmlAttribute]
        public YesNo hit_discard;

        /// <summary>
        /// 消除条件,寄
        /// </summary>
        [XmlAttribute]
        public YesNo dead_keep;

        /// <summary>
        /// 消除条件，移动
        /// </summary>
        [XmlAttribute]
        public YesNo move_discard;

        /// <summary>
        /// 消除条件，施法
        /// </summary>
        [XmlAttribute]
        public YesNo cast_discard;

        /// <summary>
        /// 消除条件，场景移动
        /// </summary>
        [XmlAttribute]
        public YesNo map_discard;

        /// <summary>
        /// 消除条件，切换武器
        /// </summary>
        [XmlAttribute]
        public YesNo weapon_discard;

        /// <summary>
        /// 消除条件，转职
        /// </summary>
        [XmlAttribute]
        public YesNo job_discard;

        /// <summary>
        /// 效果类型
        /// </summary>
        [XmlAttribute]
        public BuffRule rule1;

        /// <summary>
        /// 效果参数1-1
        /// </summary>
        [XmlAttribute]
        public string param1_1;

        /// <summary>
        /// 效果参数1-2
        /// </summary>
        [XmlAttribute]
        public string param1_2;

        /// <summary>
        /// 效果参数1-3
        /// </summary>
        [XmlAttribute]
        public string param1_3;

        /// <summary>
        /// 效果类型
        /// </summary>
        [XmlAttribute]
        public BuffRule rule2;

        /// <summary>
        /// 效果参数2-1
        /// </summary>
        [XmlAttribute]
        public string param2_1;

        /// <summary>
        /// 效果参数2-2
        /// </summary>
        [XmlAttribute]
        public string param2_2;

        /// <summary>
        /// 效果参数2-3
        /// </summary>
        [XmlAttribute]
        public string param2_3;

        /// <summary>
        /// 效果类型
        /// </summary>
        [XmlAttribute]
        public BuffRule rule3;

        /// <summary>
        /// 效果参数3-1
        /// </summary>
        [XmlAttribute]
        public string param3_1;

        /// <summary>
        /// 效果参数3-2
        /// </summary>
        [XmlAttribute]
        public string param3_2;

        /// <summary>
        /// 效果参数3-3
        /// </summary>
        [XmlAttribute]
        public string param3_3;

        /// <summary>
        /// 效果类型
        /// </summary>
        [XmlAttribute]
        public BuffRule rule4;

        /// <summary>
        /// 效果参数4-1
        /// </summary>
        [XmlAttribute]
        public string param4_1;

        /// <summary>
        /// 效果参数4-2
        /// </summary>
        [XmlAttribute]
        public string param4_2;

        /// <summary>
        /// 效果参数4-3
        /// </summary>
        [XmlAttribute]
        public string param4_3;

        /// <summary>
        /// 效果类型
        /// </summary>
        [XmlAttribute]
        public BuffRule rule5;

        /// <summary>
        /// 效果参数5-1
        /// </summary>
        [XmlAttribute]
        public string param5_1;

        /// <summary>
        /// 效果参数5-2
        /// </summary>
        [XmlAttribute]
        public string param5_2;

        /// <summary>
        /// 效果参数5-3
        /// </summary>
        [XmlAttribute]
        public string param5_3;

        /// <summary>
        /// 备注
        /// </summary>
        [XmlAttribute]
        public string comment;

        /// <summary>
        /// 效果处理方式
        /// </summary>
        [XmlAttribute]
        public BuffDuplicateHandle duplicate_handle = BuffDuplicateHandle.ReplaceIdMaxTime;

        /// <summary>
        /// 获得编号。
        /// </summary>
        public override uint Index { get { return id; } }

        /// <summary>
        /// 获得分组。
        /// <para>若直接以类型作分组，即为Index。若以职业、类型进行分组，则为gourp。</para>
        /// </summary>
        public override uint GroupKey { get { return group; } }

        /// <summary>
        /// 判断是否合法。
        /// </summary>
        public override bool IsValid
        {
            // Only id decides validity. A row with group 0, no name or no rules is still valid.
            // GroupKey returns group rather than id, so several buff ids can share a group. If the
            // XML omits duplicate_handle, the field keeps its initializer, ReplaceIdMaxTime.
            get
            {
                // An id of 0, which is also what a missing id attribute deserialises to, marks the
                // row as invalid.
                return id != 0;
            }
        }
    }
}
