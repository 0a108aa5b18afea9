/*
 * Base UI state whose panel is shown on enter and hidden on exit.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class State : MonoBehaviour 
{
	public GameObject panel;
	public Button[] backStack;
	public bool backActiveContinue;

	public virtual void OnEnter()
	{
		panel.SetActive(true);
	}

	public virtual void OnExit()
	{
		panel.SetActive(false);
	}

	public virtual string GetPrefabName()
	{
		return string.Empty;
	}

	/// <summary>
	/// Clicks the first active back button. An active but non-interactable one is skipped when
	/// backActiveContinue is set; otherwise it swallows the escape.
	/// </summary>
	public virtual bool Escape()
	{
		for(int i = 0; i < backStack.Length; i++){
			Button b = backStack[i];
			if(b == null || !b.gameObject.activeInHierarchy){
				continue;
			}
			if(!b.IsInteractable()){
				if(backActiveContinue){
					continue;
				} else {
					return true;
				}
			}
			b.onClick.Invoke();
			return true;
		}
		return false;
	}
}
