/*
 * Moves the object along the waypoints in myPath at speed units per second, one MoveTowards step
 * per frame, and optionally spins it. The first Update that has an Animator and a non-empty path
 * starts at waypoint 0, and curPath advances each time the object reaches the current waypoint.
 * After the last waypoint it shifts pfinal once, by reducao in x and reducaoy in y, and then stops
 * moving. cor is pushed to the Animator's "state" parameter every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class myPathSilver : MonoBehaviour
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
    public bool esquerda;

    public bool iniciou;
    /// <summary>
    /// Shifts pfinal in x once at the end of the path: subtracted unless esquerda is set, added if
    /// it is.
    /// </summary>
    public float reducao = 0.47f;
    /// <summary>
    /// Shifts pfinal in y once at the end of the path: added unless reducaodn is set, subtracted if
    /// it is.
    /// </summary>
    public float reducaoy;
    public bool reducaodn;

    /// <summary>
    /// Also sets cor, which Update pushes to the Animator every frame.
    /// </summary>
    public virtual void setCor(int c)
    {
        cor = c;
        anim.SetInteger("state", c);
        Update();
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if ((anim != null))
        {
            anim.SetInteger("state", cor);
            if (iniciou == false && myPath.Length > 0)
            {
                iniciou = true;
                curPath = 0;
                pos = myPath[0];
            }
        }
        if (terminou == false && curPath < myPath.Length)
        {
            if (girar == true)
                transform.Rotate(0, 0, -9);
            if (transform.position != pos.position)
            {
                // MoveTowards never overshoots, so the position ends up exactly on the waypoint
                // and the equality branch then fires.
                transform.position = Vector2.MoveTowards(transform.position, pos.position, Time.deltaTime * speed);
            }
            else if (transform.position == pos.position)
            {
                if (curPath < myPath.Length && iniciou == true)
                {
                    curPath++;
                    // With three waypoints, curPath goes 0, 1, 2 and then reaches 3, which equals
                    // Length and triggers the pfinal shift instead.
                    if (curPath <= myPath.Length - 1)
                        pos = myPath[curPath];
                    else if (curPath == myPath.Length && moveu == false)
                    {
                        // moveu is never cleared here, so the shift happens at most once for the
                        // object's lifetime.
                        moveu = true;
                        if (esquerda == false)
                        {
                            if (pfinal != null)
                            {
                                // For example, with pfinal at x 2.0, reducao 0.47 and esquerda
                                // false, the new x is 1.53.
                                float novoX = pfinal.transform.position.x - reducao;
                                Vector3 posicao = pfinal.transform.position;
                                posicao.x = novoX;
                                pfinal.transform.position =  posicao;
                            }
                        }
                        else
                        {
                            if (pfinal != null)
                            {
                                float novoX = pfinal.transform.position.x + reducao;
                                Vector3 posicao = pfinal.transform.position;
                                posicao.x = novoX;
                                pfinal.transform.position = posicao;
                            }
                        }
                        if (reducaodn == false)
                        {
                            if (pfinal != null)
                            {
                                float novoY = pfinal.transform.position.y + reducaoy;
                                Vector3 posicao = pfinal.transform.position;
                                posicao.y = novoY;
                                pfinal.transform.position = posicao;
                            }
                        }
                        else
                        {
                            if (pfinal != null)
                            {
                                float novoY = pfinal.transform.position.y - reducaoy;
                                Vector3 posicao = pfinal.transform.position;
                                posicao.y = novoY;
                                pfinal.transform.position = posicao;
                            }
                        }
                    }
                }
            }
            else
                terminou = true;
            Quaternion rot = transform.rotation;
            rot.z = 0;
            transform.rotation = rot;
        }
    }
}
