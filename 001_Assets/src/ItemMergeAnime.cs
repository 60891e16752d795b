/*
 * Plays the merge animation. For each material slot of a merge window, a light-ball effect appears
 * on the slot, flies to a target and bursts there; then the window closes and the open merge
 * window is told to send the merge. SetFlyTo must be called before SetAndPlay, because every
 * flight reads m_Target. Slots start 0.3 s apart, and the material grid is moved up one row each
 * time a full row has been sent.
 */
using UnityEngine;
using TELRELIN;
using System.Collections;


public class ItemMergeAnime : MonoBehaviour
{
    private GameObject m_Target;

    //========================================================
    #region public members

    public static ItemMergeAnime Create(GameObject parent)
    {
        ItemMergeAnime itemMergeAnime = DataLoadManager.Instance.LoadUI<ItemMergeAnime>
            ("CalraRio/ItemWnd/ItemMergeAnime", true);
        itemMergeAnime.transform.parent = parent.transform;
        itemMergeAnime.transform.localPosition = Vector3.zero;
        return itemMergeAnime;
    }

    public void SetFlyTo(GameObject target)
    {
        m_Target = target;
    }

	public void SetAndPlay(GameObject wndMerge)
	{
		var slots = wndMerge.GetComponentsInChildren<NodeEqpSlot>();
        
		TELRELIN.Logger.Instance.Debug(" SetAndPlay get slots.L = "+slots.Length);
        StartCoroutine(PlayAnime(slots));
	}

	#endregion

	private IEnumerator PlayAnime(NodeEqpSlot[] slots)
	{
		yield return new WaitForEndOfFrame();
		
		if(null == slots || slots.Length == 0)
		{
			// With no slots the window closes at once and still sends the merge.
			CloseWnd();
			yield break;
		}
        
        UIGrid grid = null;
		UIScrollBar scrollBar = null;
        BoxCollider collider = null;
        if(ItemWndMergeMat.g_Instance != null){
            grid = ItemWndMergeMat.g_Instance.m_MatGrid;
            scrollBar = ItemWndMergeMat.g_Instance.m_MatScroll;
            collider = ItemWndMergeMat.g_Instance.m_AnimeCover;
        }
		
		if(scrollBar != null)
		{
			scrollBar.scrollValue = 0;
		}
		
		if(collider != null)
			collider.enabled = true;
		
		var slotLength = slots.Length;
		for(int i = 0; i < slotLength ; ++i)
		{
            var slot = slots[i].GetComponentInChildren<NodeItem>();
			if(slot != null)
			{
				StartCoroutine(MoveLightBall(slot.gameObject));
			}
			else
				break;
			yield return new WaitForSeconds(0.3f);
			if(grid != null)
			{
				// With maxPerLine 4, the grid moves up one cellHeight after the 4th, 8th and later
				// multiples of 4.
				if((i+1)%grid.maxPerLine == 0)
					grid.transform.localPosition += new Vector3(0,grid.cellHeight,0);
			}
		}

        // One flight lasts 0.4 + 0.35 + 0.4 = 1.15 s. At least 1.2 s pass after the last flight
        // starts, so its effects have ended before CloseWnd destroys this object.
        yield return new WaitForSeconds(1.2f);
        CloseWnd();
    }

	private IEnumerator MoveLightBall(GameObject slot)
	{
	    GameObject LightBall = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0001a", true);
	    AddParticle(LightBall,slot.transform.position,null);
        slot.SetActive(false);
		yield return new WaitForSeconds(0.4f);
		GameObject.Destroy(LightBall);
		
		MoveGadget aGadget = DataLoadManager.Instance.LoadUI<MoveGadget>("CalraRio/Common/MoveGadget", true);
		aGadget.gameObject.transform.parent = transform;
		NGUITools.SetLayer(aGadget.gameObject, gameObject.layer);
        // The gadget's container carries the second effect, so the ball follows the gadget during
        // its 0.35 s flight to m_Target.
        aGadget.transform.position = slot.transform.localPosition + new Vector3(0, 0, -80);
		aGadget.SetData(m_Target, 0.35f);
		
		
		LightBall = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0001b", true);
        AddParticle(LightBall,Vector3.zero,aGadget.m_Container);
		
		yield return new WaitForSeconds(0.35f);
		GameObject.Destroy(LightBall);
		GameObject.Destroy(aGadget.gameObject);
		
		LightBall = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys0001c", true);
		AddParticle(LightBall,m_Target.transform.position,null);
		
		yield return new WaitForSeconds(0.4f);
		GameObject.Destroy(LightBall);
		
	}

	/// <summary>
	/// With no parent, the effect goes under this object at world position Pos. With a parent, it
	/// goes under that parent at local position Pos and takes the parent's layer.
	/// </summary>
	private void AddParticle(GameObject obj,Vector3 Pos,GameObject aParent)
	{
		if(null == aParent)
		{
			obj.transform.parent = transform;
			NGUITools.SetLayer(obj, gameObject.layer);
	        obj.transform.position = Pos;
		}
		else
		{
			obj.transform.parent = aParent.transform;
			NGUITools.SetLayer(obj, aParent.gameObject.layer);
	        obj.transform.localPosition = Pos;
		}
	}
	
	public void CloseWnd()
	{
		if(BaseWnd.NowWndItemMerge != null)
		{
			BaseWnd.NowWndItemMerge.SendOutItemMerge();
		}
		GameObject.Destroy(gameObject);
	}
}
