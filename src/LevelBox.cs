/*
 * A level-select box: Awake writes its id into the label and into the button's first action
 * parameter, and OnEnable locks the box whenever id exceeds MenuManager.levelUnlocked.
 */
using UnityEngine;

public class LevelBox : BaseClass
{
	public MyButton button;
	public BaseClass label;
	public BaseClass lockSprite;
	public int id;
	
	void Awake()
	{
		label.txt.text = id.ToString();
		button.actions[0].parameter = id.ToString();
	}
	
	void OnEnable()
	{
		if (id > MenuManager.levelUnlocked)
		{
			lockSprite.gc.SetActive(true);
			button.enabled = false;
			button.sc.enabled = false;
			label.gc.SetActive(false);
		}
		else
		{
			lockSprite.gc.SetActive(false);
			button.enabled = true;
			button.sc.enabled = true;
			label.gc.SetActive(true);
		}
	}
	
	void Update()
	{
		
	}
}
