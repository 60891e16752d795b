/*
 * One filter button in the item window: SetData copies a FilterBtnParam's label, callback and size
 * flag, SetTemplate picks how it looks, and OnBtnClick runs the callback. The label also builds a
 * TutorialTarget tag, so the component added in Awake must exist before any SetData.
 */
using UnityEngine;
using TELRELIN.Game.Client;
using TELRELIN.GameData;

public class ItemWndFilterBtn : MonoBehaviour, IFilterBtn
{
    public System.Action<ItemWndFilterBtn> onClick;
    public GameObject m_ButtonObj;
    public GameObject m_TypeObj;
    public BoxCollider m_Collider= null;
    public bool m_SmallFlag= false;

    public UILabel m_BtnText;
    public UILabel m_TypeText;
    public UISprite m_BtnBG;

    public string LabelText
    {
        get { return m_BtnText.text; }
    }

    public static ItemWndFilterBtn Create()
    {
        return DataLoadManager.Instance.LoadUI<ItemWndFilterBtn>("CalraRio/ItemWnd/Components/ItemWndFilterBtn", true);
    }
	
    void Awake()
    {
        gameObject.GetOrAddComponent<TutorialTarget>();
    }
    
    public bool SetData(FilterBtnParam p)
    {
        m_BtnText.text = p.String;
        // The tag is "AutomaticEqpset." plus the label, so changing the label changes the tutorial
        // tag.
        GetComponent<TutorialTarget>().Tag = "AutomaticEqpset." + m_BtnText.text;
        onClick = p.CallBack;
        m_SmallFlag = p.SmallFlag;
        // onClick must be assigned first, since SetTemplate reads it to choose the header look.
        SetTemplate(p.SmallFlag,p.String);
        return true;
    }


    public void SetData(FilterBtnParam p, GameObject anchor)
    {
        m_BtnText.text = p.String;
        GetComponent<TutorialTarget>().Tag = "AutomaticEqpset." + m_BtnText.text;
        transform.parent = anchor.transform ;
        transform.position = anchor.transform.position+p.Shift;
        onClick = p.CallBack;
        m_SmallFlag=p.SmallFlag;
        SetTemplate(p.SmallFlag, p.String);
    }

    private void SetTemplate(bool smallFlag,string str)
    {
        // Empty label: a blank spacer with no button, no type label and no collider.
        if(str==string.Empty)
        {
            m_ButtonObj.SetActive(false);
            m_TypeObj.SetActive(false);
            m_Collider.enabled = false;
            m_TypeText.text = str;
            return;
        }
        // No callback: shown as a non-clickable section header.
        if(onClick==null)
        {
            m_ButtonObj.SetActive(false);
            m_TypeObj.SetActive(true);
            m_Collider.enabled = false;
            m_TypeText.text = str;
            return;
        }
        if(smallFlag)
        {
            // Small buttons shrink the background and the collider.
            m_BtnBG.transform.localScale=new Vector3(160,60,1);
            m_Collider.size = new Vector3(165,85,1);
        }
    }

    /// <summary>
    /// This overload sets only layer, label, tag, parent and position; the callback and template
    /// are left as they were.
    /// </summary>
    public void SetData(uint sId, GameObject p, Vector3 pos)
    {
        NGUITools.SetLayer(gameObject, p.gameObject.layer);
        m_BtnText.text = _STRING_.GetData(sId).pString;
        GetComponent<TutorialTarget>().Tag = "AutomaticEqpset." + m_BtnText.text;
        transform.parent = p.transform;
        transform.position = p.transform.position + pos;        
    }

    public void OnBtnClick()
    {
        if (onClick != null)
        {
            onClick(this);
            // The filter window is closed only after a callback has run.
            if (ItemWndFilter.g_Instance != null)
            {
                ItemWndFilter.g_Instance.OnBtnExit();
            }
        }
    }

    void Start()
    {
        // Takes the parent's layer, so the button must be parented before Start.
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
    }
}
