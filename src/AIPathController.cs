/*
 * Keeps one scene-wide instance, destroying the GameObject of any later copy, which builds AIPath
 * components on its own GameObject from source lists and hands them out to cars.
 */
using UnityEngine;
using System.Collections;

public class AIPathController : MonoBehaviour {
	
	ArrayList aiPathList = new ArrayList();
	
	static AIPathController instance = null;
	public static AIPathController GetInstance () {
		return instance;
	}
	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else {
			GameObject.Destroy(this.gameObject);
		}
	}
	public void AddNewAIPath (ArrayList sources) {
		AIPath otherPath = this.gameObject.AddComponent("AIPath") as AIPath;
		otherPath.BuildAIPath(sources);
		aiPathList.Add(otherPath);
	}
	
	public AIPath GetAIPath (Transform aiCar) {
		// Returns the first path added; with none added yet, indexing the empty list throws.
		return aiPathList[0] as AIPath;
	}
}
