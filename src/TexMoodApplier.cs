/*
 * Reads the NPC's feedback at Start. Once the disappearance value reaches disappearLimit, the
 * object is destroyed. Otherwise, for mood states 1 and 2, the sad or angry material is applied
 * recursively to this object's renderer and to every descendant's.
 */
using UnityEngine;

public class TexMoodApplier : MonoBehaviour
{
	public NPC npc;

	public Material sadMaterial;
	public Material angryMaterial;

	public int disappearLimit = 10;

	void Start()
	{
		CharFeedback feed = TextReader.GetFeedback( npc );
		if( disappearLimit <= feed.disappearance )
			Destroy( gameObject );
		else
		if( feed.stateNumber == 1 && sadMaterial != null )
		{
			ApplyMaterial( sadMaterial );
		}
		else
		if( feed.stateNumber == 2 && angryMaterial != null )
		{
			ApplyMaterial( angryMaterial );
		}
	}

	protected void ApplyMaterial( Material mat )
	{
		ApplyMaterial( this.transform, mat );
	}
	protected void ApplyMaterial( Transform t, Material mat )
	{
		if( t.renderer )
		{
			t.renderer.material = mat;
		}
		foreach( Transform child in t )
		{
			ApplyMaterial( child, mat );
		}
	}
}
