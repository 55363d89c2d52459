/*
 * A menu page driven by MenuManager: Init hashes the object's name into clip, Show activates the
 * page and plays that animation state, and Exit hides it and renames the listed objects.
 */
using UnityEngine;

public class MenuScreen : BaseClass
{
	[System.Serializable]
	public class RenameTo
	{
		public GameObject gameObject;
		public string name;
	}
		
	public int clip;
	public RenameTo[] renameOnExit;
	
	public virtual void Init()
	{
		clip = Animator.StringToHash(name);
	}
	
	public virtual void Show()
	{
		gc.SetActive(true);
		
		if (anim != null)
			anim.Play(clip);
	}
	
	public virtual void Exit()
	{
		gc.SetActive(false);
		
		for (int i=0; i<renameOnExit.Length; i++)
		{
			renameOnExit[i].gameObject.name = renameOnExit[i].name;
		}
	}
}
