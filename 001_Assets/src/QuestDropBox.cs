/*
 * Each frame, moves this object to StageObj's UI position offset by AddPos, with z set to zero.
 */
using UnityEngine;

public class DropBox : MonoBehaviour {
    public StageObj StageObj;
    public Vector3 AddPos = Vector3.zero;
	
	protected void Update () {
        if(this.StageObj != null) {
            Vector3 pos = this.StageObj.GetObjectUIPosition(AddPos);
            this.transform.position = new Vector3(pos.x,pos.y);
        }
	}
}
