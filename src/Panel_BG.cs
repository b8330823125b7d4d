/*
 * Holds one static background panel that hides itself on Awake; Show finds it under the UI object
 * or loads it from Resources, then activates it and puts it last among its siblings so it draws on
 * top.
 */
using UnityEngine;

public class Panel_BG : MonoBehaviour {

    const string className="Panel_BG";
	static Panel_BG _instance;
	
	public static Panel_BG GetInstance(){
		return _instance;
	}
	
	void Awake(){
		_instance=this;
		Hide();
	}
	
	public static void Hide(){
		_instance.gameObject.SetActive(false);
	}
	
	public static void Show(){
		
		if(_instance==null){
			Transform ts=GameObject.Find("UI").transform.Find(className);
			if (ts!=null){ 
				_instance=ts.GetComponent<Panel_BG>();
			}
		}

		
		if(_instance==null){
			_instance= Resources.Load<Panel_BG>("prefabs/"+className);
			GameObject.Instantiate(_instance);
		}
		
		
		_instance.gameObject.SetActive(true);
		_instance.transform.SetAsLastSibling();
	}
}
