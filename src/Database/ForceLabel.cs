/*
 * Builds a screen label for one force or moment value on a Unity UI canvas and places it near that
 * value's drawn point. Each constructor writes the rounded value into the label's UI Text once.
 * Each show method computes a local offset point from pos and value, passes it through
 * GeoTransform.LocalToGlobalPoint with basicPoint, cos and sin, converts that screen point to a
 * world point on the shared canvas, and sets the label's position and rotation.
 */
using UnityEngine;
namespace Database {
	public class ForceLabel{
		/*this is the data of force*/
		public float value;//value=force or value=moment, default=force
		public float pos;//position of force or moment
		public GameObject label;//游戏对象:那个lable
		public ForceLabel(float pos,float value,GameObject lb){
			/*constructor of ForceLabel*/
			this.pos=pos;
			this.value=value;
			this.label=lb;
			// lb must carry a UI Text component; the text is set only here, so later changes to
			// value do not update what the label shows.
			this.label.GetComponent<UnityEngine.UI.Text>().text=MathTools.round(value);
		}
		/// <summary>
		/// pos keeps its default of 0 until a caller assigns it, so showing the label before that
		/// puts it at local x = 5.
		/// </summary>
		public ForceLabel(float value,GameObject lb){
			/* constructor of ForceLabel
			 * pos will be given externally latter */
			this.value=value;
			this.label=lb;
			this.label.GetComponent<UnityEngine.UI.Text>().text=MathTools.round(value);
		}
		public void showLabel(float drawScale,float unitGridPixels,Vector2 basicPoint,float cos,float sin){
			/*this is to showLabel of force at the given position*/
			Vector3 worldPoint;
			// The sign picks the offset: negative forces sit 7 pixels past the drawn value, while
			// zero and positive ones sit 5 pixels on the other side.
			if (this.value<0){
				// Example: pos=2, unitGridPixels=20, value=-3, drawScale=10 gives the local point
				// (45, -37).
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,value*drawScale-7);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				// The boolean result is ignored; worldPoint lies on the plane of the canvas
				// RectTransform as seen from the UI camera.
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				// The rotation is reset so the text stays unrotated whatever rotation the label
				// had before.
				this.label.transform.rotation=Quaternion.identity;
			}	else {
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,value*drawScale+5);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				this.label.transform.rotation=Quaternion.identity;
			}
		}
		/// <summary>
		/// Same placement as the overload above, but the label is turned by angle degrees about the
		/// z axis instead of being reset.
		/// </summary>
		public void showLabel(float drawScale,float unitGridPixels,Vector2 basicPoint,float cos,float sin,float angle){
			/*this is to showLabel of force at the given position*/
			Vector3 worldPoint;
			if (this.value<0){
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,value*drawScale-7);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				this.label.transform.rotation=Quaternion.Euler(new Vector3(0,0,angle));
			}	else {
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,value*drawScale+5);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				this.label.transform.rotation=Quaternion.Euler(new Vector3(0,0,angle));
			}
		}
		/// <summary>
		/// The vertical term is mirrored (-value) compared with forces, so a moment label sits on
		/// the opposite side from a force of the same sign.
		/// </summary>
		public void showMomentLabel(float drawScale,float unitGridPixels,Vector2 basicPoint,float cos,float sin){
			/*this is to showLabel of moment at the given position*/
			Vector3 worldPoint;
			if (this.value<0){
				// Example: value=-2, drawScale=10 gives y = 20 + 7 = 27.
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,-value*drawScale+7);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				this.label.transform.rotation=Quaternion.identity;
			}	else {
				// For value 0 this gives y = -7.
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,-value*drawScale-7);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				this.label.transform.rotation=Quaternion.identity;
			}
		}
		/// <summary>
		/// Moment placement with an extra z rotation of angle degrees applied to the label.
		/// </summary>
		public void showMomentLabel(float drawScale,float unitGridPixels,Vector2 basicPoint,float cos,float sin,float angle){
			/*this is to showLabel of moment at the given position*/
			Vector3 worldPoint;
			if (this.value<0){
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,-value*drawScale+7);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				this.label.transform.rotation=Quaternion.Euler(new Vector3(0,0,angle));
			}	else {
				Vector2 point=new Vector2(unitGridPixels*this.pos+5,-value*drawScale-7);
				point=GeoTransform.LocalToGlobalPoint(point,basicPoint,cos,sin);
				RectTransformUtility.ScreenPointToWorldPointInRectangle(GameManager.gameManager.canvasTransform,point,GameManager.gameManager.UICamera,out worldPoint);
				this.label.transform.position=worldPoint;
				this.label.transform.rotation=Quaternion.Euler(new Vector3(0,0,angle));
			}
		}
	}	
}
