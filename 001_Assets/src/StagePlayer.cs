/*
 * Builds a player character on the stage view from server data and drives its animations and
 * hand-held weapon visibility. Create clones a hidden template and calls SetDisplay, which runs
 * SetData, SetName and SetExtraInfo in that order. SetData calls CreateModel, which assembles the
 * model from the outlook data: the suit first, then weapon, head, hair, face, back and shield.
 * Animation clips are loaded on demand by LoadAnim from a folder chosen by sex. When a
 * BuffTransform component is present, Play and GetAnimation defer to the base class instead. Each
 * animation start restarts the named DelayHideWeapon coroutine, which shows or hides both hands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.ItemSystem;
using Logger = TELRELIN.Logger;

public class StagePlayer : StageChar
{
  /// <summary>
  /// Bundles the animation name and delay for DelayHideWeapon, because starting a coroutine by name
  /// passes only one argument. FadeLength is divided by 1000 before the wait, so it is in
  /// milliseconds.
  /// </summary>
  internal class DelayHideWeaponArguments
  {
    public string Animation = string.Empty;
    public float FadeLength;
  }

  public M2C_Outlook m_Outlook;
  public GameObject m_MainHand;
  public GameObject m_OffHand;
  public Mesh m_Mesh;
  protected PlayerInfo m_Info;
  public PlayerExtraInfo m_ExtraInfo;
  protected PlayerChatBubble ChatBubble;
  /// <summary>
  /// Maps the equipped weapon type to the clip LoadAnim loads for the "fp" stance. For example,
  /// Sword with sex 1 gives "Data/anim_boy1/w02fight". An unmapped type leaves the path at the
  /// folder only.
  /// </summary>
  static readonly IDictionary<ItemType, string> ItemType2WeaponAnimation = new Dictionary<ItemType, string>()
  {
    {ItemType.Epee, "w07fight"},
    {ItemType.Sword, "w02fight"},
    {ItemType.Stick, "w06fight"},
    {ItemType.Shield, "w17fight"},
    {ItemType.Gun, "w05fight"},
    {ItemType.Dual, "w03fight"},
    {ItemType.Bow, "w16fight"},
    {ItemType.Dagger, "w19fight"}
  };
  /// <summary>
  /// Holds the animations that hide both hands. Contains matches whole names, so "wk" hides the
  /// weapons but any other name merely starting with "w" does not.
  /// </summary>
  readonly string[] HideWeaponAnimations = new string[] {"ds", "wk", "dg", "st", "cp", "mu", "mf"};

  //存放玩家模板的Obj
  private static StagePlayer _PlayerTemplate;

  //用来克隆的玩家模板Obj
  static StagePlayer PlayerTemplate
  {
    // The template is created lazily on first access and inactive, and later calls return the same
    // instance. Clones made from it by Create therefore start inactive.
    get
    {
      if (_PlayerTemplate != null)
      {
        return _PlayerTemplate;
      }
      _PlayerTemplate = new GameObject("StagePlayerTemplate").AddComponent<StagePlayer>();
      _PlayerTemplate.gameObject.SetActive(false);
      return _PlayerTemplate;
    }
  }

  //根据玩家信息克隆玩家
  public static StagePlayer Create(GameObject parent,M2C_Player data)
  {
    // The object is activated and put on the stage camera's layer before SetDisplay builds the
    // model. CreateModel later moves the model itself to the Enemy or Friend layer. The name set
    // here becomes the label text in SetName.
    var player = PlayerTemplate.Duplicate(false);
    player.SetActive(true);
    player.name = data.name;
    player.transform.parent = parent.transform;
    player.gameObject.layer = Cameras.Instance.CameraStage.gameObject.layer;
    player.SetDisplay(data);
    return player;
  }

  public void SetDisplay(M2C_Player data)
  { 
    SetData(data);
    SetName();
    SetExtraInfo(data);
  }

  public virtual void SetData(M2C_Player data)
  {
    // A model failure is logged and swallowed so that base.SetData still runs. m_Model may then be
    // missing or only partly built.
    try
    { 
      CreateModel(data.outlook);
    }
    catch (Exception e)
    {
      Logger.Instance.Error("Create model fail");
      Logger.Instance.Error(e);
    }
    base.SetData(data);
  }

  /// <summary>
  /// Destroys the hair mesh copied in SetupModelHair. A mesh created at runtime is not freed along
  /// with its GameObject.
  /// </summary>
  public void OnDestroy()
  {
    if (m_Mesh != null)
    {
      UnityEngine.Object.Destroy(m_Mesh);
      m_Mesh = null;
    }
  }

  /// <summary>
  /// A disabled component falls back to the base click. A StageTalkable found by FirstBackObjOrNull
  /// receives the click through UICamera.Notify. Otherwise only ids above zero reach StageWnd.
  /// </summary>
  protected override void OnClick()
  {
    if (!enabled)
    {
      base.OnClick();
      return;
    }

    var talkable = this.FirstBackObjOrNull<StageTalkable>();
    if (talkable)
    {
      UICamera.Notify(talkable.gameObject, "OnClick", null);
      return;
    }
    if (id <= 0)
    {
      return;
    }
    StageWnd.Instance.ClickStageChar(this);
  }

  /// <summary>
  /// Called by the time-0 events from RegisterAnimationEvent, so AnimationName follows whichever
  /// clip starts, including loop restarts and cross-fades.
  /// </summary>
  private void SetCurrentPlayingAnimation(string animationStateName)
  {
    AnimationName = animationStateName;
  }

  private void RegisterAnimationEvent()
  {
    //模型为空跳出
    if (m_Model == null) return;
    // Only clips already on the model at this point get the event. Clips added later by LoadAnim
    // depend on Play and CrossFade setting AnimationName. DontRequireReceiver keeps a missing
    // receiver from raising an error.
    foreach (AnimationState state in m_Model)
    {
      var e = new AnimationEvent()
      {
        messageOptions = SendMessageOptions.DontRequireReceiver,
        stringParameter = state.name,
        functionName = "SetCurrentPlayingAnimation",
        time = 0
      };
      m_Model[state.name].clip.AddEvent(e);
    }
  }

  /// <summary>
  /// 装备玩家衣服
  /// </summary>
  /// <param name="body">男女通用模型</param>
  private void SetupModelSuit(GameObject body,bool male,_ITEM_ suitItem)
  {
    // The suit is loaded as the new model. The base body is used only as the source of its "face"
    // renderer, which CombineMesh rebinds onto the suit's skeleton.
    string path = male ? suitItem.pOutlook0 : suitItem.pOutlook1;
    m_Model =
      DataLoadManager.Instance.LoadModel(path, true).GetComponent<Animation>();
    RegisterAnimationEvent();

    var face = body.transform.FindChild("face").GetComponent<SkinnedMeshRenderer>();
    var newBody = m_Model.GetComponentInChildren<SkinnedMeshRenderer>();
    CombineMesh(face,newBody);
  }

  /// <summary>
  /// 装备玩家的衣服
  /// 如果玩家当前没有对应的衣服 则设置为默认的
  /// </summary>
  private void SetupModelSuit(M2C_Outlook data)
  {
    var male = data.sex == 0;
    // The base body is loaded once. If the outlook has no suit and no default suit, a clone of
    // that body becomes the model. Otherwise the body only supplies the face.
    var name = male ? "Data/osuit/osuit20000/osuit20000" : "Data/osuit/osuit10000/osuit10000";
    var model = DataLoadManager.Instance.LoadModel(name, false);
    if (data.SuitData!=null)
    {
      SetupModelSuit(model,male,data.SuitData);
    }
    else if (data.DefaultSuitData!=null)
    {
      SetupModelSuit(model, male, data.DefaultSuitData);
    }
    else
    {
      m_Model = model.Duplicate(false).GetComponent<Animation>();
      RegisterAnimationEvent();
    }
  }

  /// <summary>
  /// 装备玩家的默认武器
  /// </summary>
  private void SetupModelWeapon(M2C_Outlook data)
  {
    //设置主武器
    if (data.WeaponData!=null&&data.WeaponData.pOutlook0 != string.Empty)
    {
      // The main weapon uses pOutlook0 and is mounted at the right-hand tag with a zero offset.
      m_MainHand = DataLoadManager.Instance.LoadGameObject(data.WeaponData.pOutlook0);
      m_MainHand.transform.parent = GetTagTransform("tagrhand");
      m_MainHand.transform.localPosition = Vector3.zero;
    }
    //设置副武器
    if (data.WeaponData!=null&&
      data.WeaponData.pOutlook1 != string.Empty)
    {
      m_OffHand = DataLoadManager.Instance.LoadGameObject(data.WeaponData.pOutlook1);
      // Every tagwp01 inside the off-hand weapon is renamed, so that its tag does not share a name
      // with the main-hand weapon's tagwp01.
      foreach (var transformNode in m_OffHand.GetComponentsInChildren<Transform>())
      {
        if (transformNode.name=="tagwp01")
        {
          transformNode.name = "tagwp02";
        }
      }
      //设置武器Transform
      m_OffHand.transform.parent = GetTagTransform("taglhand");
      m_OffHand.transform.localPosition = Vector3.zero;
      //搜索是否属于需要镜像的武器
      if (data.WeaponData.type == ItemType.Dual ||
          data.WeaponData.type == ItemType.Bow)
      {
        // Negating x mirrors Dual and Bow off-hand weapons, so a scale of (1,1,1) becomes
        // (-1,1,1).
        var v = m_OffHand.transform.localScale;
        m_OffHand.transform.localScale =new Vector3(-1f*v.x,v.y,v.z);
      }
    }
  }

  /// <summary>
  /// 装备玩家发型
  /// </summary>
  private void SetupModelHair(M2C_Outlook data)
  {
    // The old hair mesh is freed before any checks, so an outlook without hair leaves m_Mesh null
    // and SetHairColor does nothing.
    if (m_Mesh != null)
    {
      UnityEngine.Object.Destroy(m_Mesh);
      m_Mesh = null;
    }

    if (data.HairData==null)
    {
      Logger.Instance.Warning("Hair setting empty #" + data.hair);
      return;
    }

    // Hair is skipped when the headgear sets HideHair. Sex 0 takes pOutlook0 and any other value
    // takes pOutlook1.
    if (data.HeadData == null || !data.HeadData.HideHair)
    {
      var path = data.sex == 0 ? data.HairData.pOutlook0 : data.HairData.pOutlook1;
      if (!string.IsNullOrEmpty(path))
      {
        GameObject hair = DataLoadManager.Instance.LoadGameObject(path);
        hair.transform.parent = GetTagTransform("Bip01 Head");
        hair.transform.localPosition = Vector3.zero;
        var renderer = hair.GetComponent<Renderer>();
        if (renderer==null)
        {
          renderer = hair.GetComponentInChildren<Renderer>();
        }
        m_Mesh = null;
        // The mesh is copied so that the vertex colours from SetHairColor change only this player.
        // A skinned renderer gets the copy through sharedMesh and a plain renderer through its
        // MeshFilter. Any other renderer leaves m_Mesh null.
        var skinned = renderer as SkinnedMeshRenderer;
        if (skinned!=null)
        {
          SkinnedMeshRenderer skinnedMesh = skinned;
          m_Mesh = skinnedMesh.sharedMesh.Duplicate(false);
          skinnedMesh.sharedMesh = m_Mesh;
        }
        else if (renderer is MeshRenderer)
        {
          var mesh = renderer.GetComponent<MeshFilter>();
          m_Mesh = mesh.mesh.Duplicate(false);
          mesh.mesh = m_Mesh;
        }
        SetHairColor();
      }
      else
      {
        Logger.Instance.Warning("Hair module path empty (sex=" + data.sex + ") #" + data.hair);
      }
    }
  }

  private void SetupModelHead(M2C_Outlook data)
  {
    // The head piece is mounted under the "Bip01 Head" bone only when HeadData has a path. It
    // always uses pOutlook0, whatever the sex.
    if (data.HeadData!=null)
    {
      if (string.IsNullOrEmpty(data.HeadData.pOutlook0))
      {
        Debug.LogWarningFormat("Load head setting item#{0} resource path not found", data.head);
      }
      else
      {
        GameObject head = DataLoadManager.Instance.LoadGameObject(data.HeadData.pOutlook0);
        head.transform.parent = GetTagTransform("Bip01 Head");
        head.transform.localPosition = Vector3.zero;
      }
    }
  }

  private void SetupModelFace(M2C_Outlook data)
  {
    // The face controller is switched to player mode before the face model is mounted under the
    // head bone.
    AnimationFaceControl faceControl = FaceControl;
    if (faceControl != null)
    {
      faceControl.SetToPlayer();
    }
    if (data.FaceData != null)
    {
      var face = DataLoadManager.Instance.LoadGameObject(data.FaceData.pOutlook0);
      face.transform.parent = GetTagTransform("Bip01 Head");
      face.transform.localPosition = Vector3.zero;
    }
  }

  /// <summary>
  /// 装备后背的模型
  /// </summary>
  private void SetupModelBack(M2C_Outlook data)
  {
    // The back item is mounted at the "taghurt" tag.
    if (data.BackData != null)
    {
      var out_throw_poison = DataLoadManager.Instance.LoadGameObject(data.BackData.pOutlook0);
      out_throw_poison.transform.parent = GetTagTransform("taghurt");
      out_throw_poison.transform.localPosition = Vector3.zero;
    }
  }

  private void SetupModelShield(M2C_Outlook data)
  {
    // A shield other than ItemType.None replaces the reference in m_OffHand. SetHandActive then
    // toggles the shield rather than any off-hand weapon.
    if (data.ShieldData != null &&
        data.ShieldData.type != ItemType.None)
    {
      m_OffHand = DataLoadManager.Instance.LoadGameObject(data.ShieldData.pOutlook1);
      foreach (var transformNode in m_OffHand.GetComponentsInChildren<Transform>())
      {
        if (transformNode.name == "tagwp01")
        {
          transformNode.name = "tagwp02";
        }
      }
      m_OffHand.transform.parent = GetTagTransform("taglshied");
      m_OffHand.transform.localPosition = Vector3.zero;
    }
  }

  /// <summary>
  /// The order of steps matters here. Buff animations and buffs are cleared first, then the old
  /// model is destroyed. The outlook is stored before LoadAnim reads m_Outlook, and the tag cache
  /// is emptied before any part is mounted.
  /// </summary>
  public void CreateModel(M2C_Outlook data)
  {
    //外形变更了,先要清除旧外形的所有Buff动作
    if (CacheEAB != null)
    {
      CacheEAB.Clear();
    }
    //当玩家改变形象时 清除所有的Buff
    var player = PlayerParams.Instance;
    foreach (var buff in player.Buffs.Datas.Where(b => b.BuffData != null))
    {
      RemoveBuff(buff.BuffData);
    }

    //添加模型

    if (m_Model!=null)
    {
      UnityEngine.Object.Destroy(m_Model.gameObject);
    }

    m_Outlook = data;

    if (player != null)
    {
      player.LastOutlook = data;
    }

    //分析模型类型（男、女）
    if (m_Outlook.sex == 0)//女的
    {
      m_ModelType = ModelType.Female;
    }
    else if (m_Outlook.sex == 1)//男的
    {
      m_ModelType = ModelType.Male;
    }
    // The old model has already been destroyed by this point, so cached tag transforms from it are
    // dropped here.
    m_TagTransforms.Clear();

    ClearTransparencyMaterial();
    //开始实例化模型
    SetupModelSuit(data);
    SetupModelWeapon(data);
    SetupModelHead(data);
    SetupModelHair(data);
    SetupModelFace(data);
    SetupModelBack(data);
    SetupModelShield(data);
    //最终输出
    ForeachRenderer(StageObj.AppendOutlineShader);
    m_Model.transform.parent = transform;
    m_Model.transform.localPosition = Vector3.zero;
    m_Model.SetActive(true);
    // The layer is set on the whole model hierarchy after every part is parented, so that weapons
    // and hair get it too.
    NGUITools.SetLayer(m_Model.gameObject, LayerMask.NameToLayer(m_bEnemy ? "Enemy" : "Friend"));
  }

  public void SetHairColor()
  {
    if (m_Mesh != null)
    {
      // Every vertex gets the same colour unpacked from hairColor. Alpha is forced to 1, so a
      // packed value with zero alpha still shows opaque.
      var colors = new Color[m_Mesh.vertexCount];
      for (var i = 0; i < colors.Length; i++)
      {
        colors[i] = Colors.FromUInt32(m_Outlook.hairColor);
        colors[i].a = 1;
      }
      m_Mesh.colors = colors;
    }
  }

  protected void CombineMesh(SkinnedMeshRenderer src, SkinnedMeshRenderer dst)
  {
    // Merges two bone lists by name. The dst bones come first, then src bones not yet seen. For
    // example, dst [A,B] and src [B,C] give [A,B,C] with indices A0, B1, C2.
    var bones = new List<Transform>();
    var bindPoses = new List<Matrix4x4>();
    var boneHash = new Dictionary<string, int>();

    int boneOffset = 0;
    Action<Transform> addBone = (bone) =>
    {
      if (boneHash.ContainsKey(bone.name))
      {
        return;
      }
      bones.Add(bone);
      boneHash.Add(bone.name, boneOffset);
      boneOffset++;
      bindPoses.Add(bone.worldToLocalMatrix);
    };
    Array.ForEach(dst.bones, addBone);
    Array.ForEach(src.bones, addBone);

    //Gather meshes to be combined
    var sourceMesh = src.sharedMesh;
    // Adds one CombineInstance per src submesh, baked with src's local-to-world matrix. Submeshes
    // stay separate so that each one still matches one of the copied materials.
    var combines = new CombineInstance[sourceMesh.subMeshCount];
    for (var j = 0; j < sourceMesh.subMeshCount; j++)
    {
      //Add submesh of new equipment
      var combine = new CombineInstance();
      combine.mesh = sourceMesh;
      combine.subMeshIndex = j;
      combine.transform = src.transform.localToWorldMatrix;
      combines[j] = combine;
    }

    /* Create new weights */
    var boneTranforms = src.bones;
    var boneWeights = sourceMesh.boneWeights;
    var target = new BoneWeight[boneWeights.Length];
    // Rewrites each weight's four bone indices from src's order to the merged order. In the
    // example above, src index 0 (B) becomes 1.
    for (var x = 0; x < boneWeights.Length; x++)
    {
      var origin = boneWeights[x];
      origin.boneIndex0 = boneHash[boneTranforms[origin.boneIndex0].name];
      origin.boneIndex1 = boneHash[boneTranforms[origin.boneIndex1].name];
      origin.boneIndex2 = boneHash[boneTranforms[origin.boneIndex2].name];
      origin.boneIndex3 = boneHash[boneTranforms[origin.boneIndex3].name];
      target[x] = origin;
    }

    /* Backup materials */
    var shared = src.sharedMaterials;

    /* Prepare to mount equipment */
    //Create a object to mount
    src = new GameObject(src.name).AddComponent<SkinnedMeshRenderer>();
    //Set it's parent
    src.transform.parent = dst.transform.parent;

    // From here src refers to a new object under dst's parent, which receives the original
    // materials, a new mesh and the merged bones.
    src.sharedMaterials = shared;
    src.sharedMesh = new Mesh();

    //Set new bones
    src.bones = bones.ToArray();

    src.sharedMesh.name = "CombinedMesh";
    //And combine each mesh into one
    src.sharedMesh.CombineMeshes(combines, false, true);
    src.sharedMesh.boneWeights = target;
    // The bind poses come from each bone's current worldToLocalMatrix, in the same order as the
    // merged bone list.
    src.sharedMesh.bindposes = bindPoses.ToArray();//we obtained it above
    //Since bones changed, we recalculate normals
    src.sharedMesh.RecalculateNormals();
    //Since we modified mesh, we need recalculate bounds
    src.sharedMesh.RecalculateBounds();
    src.sharedMesh.Optimize();
  }

  protected override void LoadAnim(string anim)
  {
    // A clip already on the model is not loaded again, so each name is loaded at most once per
    // model.
    if (m_Model[anim] != null)
    {
      return;
    }

    string animFullPath = "Data/";
    if (m_Outlook.sex == 0)
    {
      animFullPath += "anim_girl1/";
    }
    else
    {
      animFullPath += "anim_boy1/";
    }
    //动作与武器相关，找到当前装备的武器动作
    if (anim == "fp")
    {
      // The stance clip "fp" depends on the job's default weapon type, overridden by the equipped
      // weapon's type.
      if (m_Outlook.JobData!=null)
      {
        string weaponAnim;
        var weaponType = m_Outlook.JobData.DefaultModelWeaponType;
        if (m_Outlook.WeaponData!=null)
        {
          weaponType = m_Outlook.WeaponData.type;
        }
        if (ItemType2WeaponAnimation.TryGetValue(weaponType, out weaponAnim))
        {
          animFullPath += weaponAnim;
        }
      }
      else
      {
        Logger.Instance.Warning("Load animation fail: path=" + animFullPath);
      }
    }
    else
    {
      animFullPath += anim;
    }

    // If the load fails, no clip is added and the animation stays missing. "fp" and "wk" are set
    // to loop.
    var clip = DataLoadManager.Instance.LoadAsAnimationClip(animFullPath);
    if (clip != null)
    {
      //Repeat these animations
      if (anim == "fp" || anim == "wk")
      {
        clip.wrapMode = WrapMode.Loop;
      }

      m_Model.AddClip(clip, anim);
    }
  }

  /// <summary>
  /// During a buff transformation, the base class supplies the animation. Otherwise the clip is
  /// loaded on demand, and the result is null if it could not be found.
  /// </summary>
  public override AnimationState GetAnimation(string anim)
  {

    //如果buff改变外形了，则读Buff的动作文件
    if (GetComponent<BuffTransform>() != null)
    {
      return base.GetAnimation(anim);
    }

    LoadAnim(anim);
    return m_Model[anim];
  }

  protected void OnEnable()
  {
    if (m_Model != null)
    {
      // On re-enable, an animation that loops is restarted.
      var state = GetAnimation(AnimationName);//获取当前动作状态
      //如果动作是循环播放，则直接开始动作
      if (state.wrapMode == WrapMode.Loop)
      {
        Play(AnimationName);
      }
    }
  }

  public override void Play(string anim)
  {
    //如果buff改变外形了，则读Buff的动作文件
    if (GetComponent<BuffTransform>() != null)
    {
      base.Play(anim);
      return;
    }

    // A missing clip logs a warning and leaves AnimationName unchanged. Otherwise the hide
    // coroutine is restarted before the clip plays, and the face is reset to its default.
    LoadAnim(anim);
    if (m_Model.GetClip(anim) == null)
    {
      Logger.Instance.Warning("Model '{0}' animation '{1}' not found",m_Model.name, anim);
      return;
    }
    AnimationName = anim;


    //设置武器显示/隐藏 
    //注意..wk和dg动作播放时将要隐藏武器 但是这类动作的起始首字符是w和d！
    StopDelayHideWeaponCoroutine();
    StartDelayHideWeaponCoroutine(anim);
    m_Model.Play(anim);
    var faceControl = FaceControl;
    if (faceControl != null && faceControl.skinRenderer != null)
    {
      faceControl.SetFace1();
    }
  }

  public override void CrossFade(string anim, float fadeLength)
  {
    // Unlike Play, there is no buff check and no missing-clip check, and AnimationName is set
    // before loading. fadeLength is not passed on, so weapon visibility uses a zero delay.
    AnimationName = anim;
    LoadAnim(anim);
    StopDelayHideWeaponCoroutine();
    StartDelayHideWeaponCoroutine(anim);
    m_Model.CrossFade(anim, fadeLength);
    var faceControl = FaceControl;
    if (faceControl != null && faceControl.skinRenderer != null)
    {
      faceControl.SetFace1();
    }
  }

  private void SetHandActive(bool main,bool off)
  {
    // A hand with no object is skipped.
    if (m_MainHand!=null)
    {
      m_MainHand.SetActive(main);
    }

    if (m_OffHand!=null)
    {
      m_OffHand.SetActive(off);
    }
  }

  //设置需要隐藏的武器
  public void SetHideWeapon(_EFFECT_.HideWeapon hideType)
  {
    // Stopping the pending coroutine first keeps it from overriding this choice. The choice lasts
    // until the next Play or CrossFade. Unknown values show both hands.
    StopDelayHideWeaponCoroutine();
    switch (hideType)
    {
        //隐藏全部的武器
      case _EFFECT_.HideWeapon.Both:
        SetHandActive(false, false);
        break;
      case _EFFECT_.HideWeapon.MainHand:
        SetHandActive(false, true);
        break;
      case _EFFECT_.HideWeapon.SubHand:
        SetHandActive(true, false);
        break;
      default:
        SetHandActive(true, true);
        break;
    }
  }

  private void StopDelayHideWeaponCoroutine()
  {
    // Stopping by name works because the coroutine is always started by the same name.
    StopCoroutine("DelayHideWeapon");
  }

  private void StartDelayHideWeaponCoroutine(string anim, float fadeLength = 0)
  {
    // Unity cannot start a coroutine on an inactive object, so weapon visibility is left unchanged
    // in that case.
    if (gameObject.activeInHierarchy)
    {
      StartCoroutine("DelayHideWeapon",new DelayHideWeaponArguments(){Animation = anim,FadeLength = fadeLength});
    }
  }

  private IEnumerator DelayHideWeapon(DelayHideWeaponArguments args)
  {
    // A FadeLength of 300 waits 0.3 s. The hands are then hidden only for animations named in
    // HideWeaponAnimations and shown for all others.
    yield return new WaitForSeconds(args.FadeLength/1000);
    StopDelayHideWeaponCoroutine();
    if (HideWeaponAnimations.Contains(args.Animation))
    {
      SetHandActive(false,false);
    }
    else
    {
      SetHandActive(true, true);
    }
    yield return null;
  }

  public override void SetName()
  {
    // The label is built once, and its text is fixed to the object name at that moment. Its
    // visibility is re-read from GamePrefs on every call.
    if (m_Info == null)
    {
      m_Info = DataLoadManager.Instance.LoadComponent<PlayerInfo>("Stage/PlayerInfo");
      m_Info.transform.parent = transform;
      NGUITools.SetLayer(m_Info.transform.gameObject, Cameras.Instance.CameraStageUI.gameObject.layer);
      //should be changeless
      m_Info.m_NameText.gameObject.SetActive(true);
      m_Info.m_NameText.text = gameObject.name;
    }
    m_Info.gameObject.SetActive(GamePrefs.ShowPlayerName);
  }

  /// <summary>
  /// 设置额外信息
  /// </summary>
  public void SetExtraInfo(M2C_Player player)
  {
    // Only the first call creates the panel and stores groupID, so a later call with a different
    // group changes nothing. The offset moves the panel 50 units toward the stage camera.
    if (m_ExtraInfo == null)
    {
      m_ExtraInfo = DataLoadManager.Instance.LoadComponent<PlayerExtraInfo>("Stage/PlayerExtraInfo", true);
      m_ExtraInfo.transform.parent = transform;
      m_ExtraInfo.transform.localPosition = Cameras.Instance.CameraStage.transform.rotation*Vector3.forward*-50;
      //set groupID
      m_ExtraInfo.m_GroupID = player.groupID;
    }
  }

  /// <summary>
  /// Popup bubble.--its used because many special effects need player bubbles.
  /// </summary>
  /// <param name="message">Message.</param>
  public void PopupBubble(string message)
  {
    //if has bubble before then destory it
    if (ChatBubble)
    {
      // Only one bubble exists at a time. The previous bubble is destroyed before a new one is
      // created.
      GameObject.Destroy(ChatBubble.gameObject);
    }
    ChatBubble = PlayerChatBubble.Create(gameObject, message);
    ChatBubble.SetSelf(this);
  }
}
