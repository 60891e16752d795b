/*
 * Describes one row of a level table read from XML attributes, made of a level key and twenty-one
 * unsigned values, exp0 to exp20. The IndexableSetting base receives the level as Index, and
 * IsValid is false for level 0.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game
{
  [XmlSettingFile("exp.xml")]
  public sealed class ExpSetting : IndexableSetting<ushort, ExpSetting>
  {
    [XmlAttribute]
    public UInt16 level;
    [XmlAttribute]
    public UInt32 exp0;
    [XmlAttribute]
    public UInt32 exp1;
    [XmlAttribute]
    public UInt32 exp2;
    [XmlAttribute]
    public UInt32 exp3;
    [XmlAttribute]
    public UInt32 exp4;
    [XmlAttribute]
    public UInt32 exp5;
    [XmlAttribute]
    public UInt32 exp6;
    [XmlAttribute]
    public UInt32 exp7;
    [XmlAttribute]
    public UInt32 exp8;
    [XmlAttribute]
    public UInt32 exp9;
    [XmlAttribute]
    public UInt32 exp10;
    [XmlAttribute]
    public UInt32 exp11;
    [XmlAttribute]
    public UInt32 exp12;
    [XmlAttribute]
    public UInt32 exp13;
    [XmlAttribute]
    public UInt32 exp14;
    [XmlAttribute]
    public UInt32 exp15;
    [XmlAttribute]
    public UInt32 exp16;
    [XmlAttribute]
    public UInt32 exp17;
    [XmlAttribute]
    public UInt32 exp18;
    [XmlAttribute]
    public UInt32 exp19;
    [XmlAttribute]
    public UInt32 exp20;

    /// <summary>
    /// Each row is indexed by its level, so rows with the same level produce the same key.
    /// </summary>
    public override ushort Index
    {
      get { return this.level; }
    }

    /// <summary>
    /// A level attribute absent from the XML leaves the field at 0, so that row reads as invalid.
    /// </summary>
    public override bool IsValid
    {
      get { return 0 < this.level; }
    }
  }
}
