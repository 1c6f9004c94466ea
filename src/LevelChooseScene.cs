/*
 * Switches from the level-choose scene to the menu scene or the chapter-choose scene by scene
 * name.
 */
using UnityEngine;

public class LevelChooseScene : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }

    public void BackMenuScene() {
        Application.LoadLevel("MENU");
    }

    public void BackChapterChooseScene() {
        Application.LoadLevel("ChapterChooseScene");
    }
}
