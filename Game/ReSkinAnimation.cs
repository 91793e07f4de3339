/*
 * Every frame, after animation has run, swaps each child SpriteRenderer's sprite for the
 * same-named sprite from the Resources sheet at Games/spriteSheetName.
 */
using UnityEngine;

public class ReSkinAnimation : MonoBehaviour
{

	public string spriteSheetName;

	void LateUpdate()
	{
		Sprite[] skins = Resources.LoadAll<Sprite>("Games/" + spriteSheetName);

		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();

		foreach (SpriteRenderer renderer in renderers)
		{
			string spriteName = renderer.sprite.name;
			Sprite sprite = System.Array.Find(skins, (Sprite item) => item.name == spriteName);
			if (sprite)
				renderer.sprite = sprite;
		}
	}

}
