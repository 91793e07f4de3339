/*
 * Moves the object through the myPath waypoints at speed units per second, optionally spinning,
 * while mirroring cor into the animator state. After the last waypoint it shifts pfinal 0.47 units
 * once, left unless esquerda is set, then marks itself finished and zeroes the rotation
 * quaternion's z component.
 */
using UnityEngine;

[System.Serializable]
public class myPathHot : MonoBehaviour {
	
	public Transform[] myPath;
	public bool terminou;
	public int curPath;
	public Transform pos;
	

	public float speed = 30.0f;

	public GameObject pfinal;
	public bool moveu;
	public bool girar;

	public Animator anim;
	public int cor;
	public bool esquerda;
	public bool iniciou;


	/// <summary>
	/// Calls Update right away so the animator state changes without waiting for the next frame.
	/// </summary>
	public virtual void setCor(int c) {
		cor = c;
		anim.SetInteger("state",c);
		Update();
		
		
	}

	
	void  Start (){
		
	}
	
	public virtual void  Update (){
		if (anim!=null){
			anim.SetInteger("state",cor);
		
		
		if (!iniciou && myPath.Length>0){
			iniciou=true;
			curPath = 0;
			pos = myPath[0];

		}
		


		}
		

		
		if(!terminou && curPath < myPath.Length){
			if (girar) transform.Rotate(0, 0, -9.0f);


if (transform.position != pos.position) {
transform.position = Vector2.MoveTowards(transform.position, pos.position, Time.deltaTime*speed);

			}
else if (transform.position == pos.position && curPath < myPath.Length && iniciou == true) {
curPath++;


if (curPath <= myPath.Length - 1) pos = myPath [curPath];
else
if (curPath == myPath.Length && !moveu) {
moveu = true;
if (!esquerda) {

if (pfinal != null) {

Vector3 posicaoFinal = pfinal.transform.position;
posicaoFinal.x -= 0.47f;
pfinal.transform.position = posicaoFinal;
}
} else {
if (pfinal != null) {

Vector3 posicaoFinal = pfinal.transform.position;
posicaoFinal.x += 0.47f;
pfinal.transform.position = posicaoFinal;
}
}




}

}
} else {

terminou = true;
Quaternion rotacao = transform.rotation;
rotacao.z = 0;
transform.rotation = rotacao;


}



	}
	void  Main (){
		
		
	}
	
	
}
