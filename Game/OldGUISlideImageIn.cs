/*
 * Slides a texture from just off the left edge to the screen centre over one second, drawing it on
 * each OnGUI pass.
 */
using UnityEngine;


[System.Serializable]
public class OldGUISlideImageIn : MonoBehaviour {

	public Texture2D grumpy;
	private LTRect grumpyRect;


	void  Start (){
		grumpyRect = new LTRect(-grumpy.width, 0.5f*Screen.height - grumpy.height/2.0f, grumpy.width, grumpy.height);
		LeanTween.move(grumpyRect, new Vector2(0.5f*Screen.width - grumpy.width/2.0f, grumpyRect.rect.y), 1.0f).setEase(LeanTweenType.easeOutQuad);
	}

	void  OnGUI (){
		// Draws at the rect's current tweened position.
		GUI.DrawTexture(grumpyRect.rect, grumpy);
	}
	void  Main (){
	}


}
