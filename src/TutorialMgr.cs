using UnityEngine;

// 新手关的步骤计数
public class TutorialMgr : MonoBehaviour {
	public static int Step;

	void Start() {
		Step = 0;
		Messenger.AddListener("StepAdd", StepAdd);
	}

	void OnDestroy() { Messenger.RemoveListener("StepAdd", StepAdd); }

	void StepAdd() { Step++; }
}
