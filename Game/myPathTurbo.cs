/*
 * Moves this object through the myPath waypoints in order at speed units per second, spinning if
 * girar is set. After the last waypoint it shifts pfinal 0.4 to the left once, then sets terminou
 * and zeroes the z component of its rotation quaternion. Start waits two frames before movement
 * begins, and nothing moves if myPath is empty.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class myPathTurbo : MonoBehaviour
{
	public Transform[] myPath;

	public bool terminou;

	public int curPath;

	public Transform pos;

	public float speed = 30f;

	public GameObject pfinal;

	public bool moveu;

	public bool girar;

	public Animator anim;

	public int cor;

	private bool iniciou;

	public virtual void setCor(int c)
	{
		anim.SetInteger("state", c);
		Update();
	}

	public virtual IEnumerator Start()
	{
		yield return null;
		if (myPath.Length > 0)
		{
			curPath = 0;
			pos = myPath[0];
			yield return null;
			iniciou = true;
		}
	}

	public virtual void Update()
	{
		if (!iniciou)
		{
			return;
		}
		if (anim)
		{
			anim.SetInteger("state", cor);
		}
		if (!terminou && curPath < myPath.Length)
		{
			if (girar)
			{
				transform.Rotate(0f, 0f, -9f);
			}
			if (transform.position != pos.position)
			{
				transform.position = Vector2.MoveTowards(transform.position, pos.position, Time.deltaTime * speed);
				return;
			}
			if (!(transform.position == pos.position) || curPath >= myPath.Length)
			{
				return;
			}
			checked
			{
				// Example with three waypoints: curPath steps to 1, then 2, then 3, which equals
				// the length, so pfinal moves once; on the next frame the outer test fails and
				// terminou is set.
				curPath++;
				if (curPath <= myPath.Length - 1)
				{
					pos = myPath[curPath];
					return;
				}
				if (curPath != myPath.Length)
				{
					return;
				}
				if (!moveu)
				{
					moveu = true;
					Vector3 position = pfinal.transform.position;
					position.x = pfinal.transform.position.x - 0.4f;
					pfinal.transform.position = position;
				}
				return;
			}
		}
		terminou = true;
		Quaternion rotation = transform.rotation;
		rotation.z = 0f;
		transform.rotation = rotation;
	}
}
