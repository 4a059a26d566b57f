/*
 * Animates a floating text: after a frame delay it shows the text, raises it 0.01 units and fades
 * it by 0.01 alpha each frame, then destroys it after TimeLife seconds.
 */
using UnityEngine;

public class ScoreMesh : MonoBehaviour {

    TextMesh TM;
    int _TimeDelay;
    int TimeLife;
	// Use this for initialization
    public void Load(TextMesh T ,int _Time,int TL)
    {
        TM = T;
        _TimeDelay = _Time;
        TimeLife = TL;
    }

	// Update is called once per frame
	void Update () {
        if (_TimeDelay > 0) _TimeDelay--;
        else
        {
            TM.GetComponent<Renderer>().enabled=true;
            transform.position += transform.up*0.01f;
            float Al = TM.color.a;
            Al-=0.01f;
            TM.color = new Color(1,1,1,Al);
            Destroy(gameObject,TimeLife);
        }

	}
}
