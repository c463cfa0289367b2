/*
 * Cutscene event handlers that play a sound parsed by its enum name and switch the scene to stage
 * select.
 */
using UnityEngine;

public class CutScene : MonoBehaviour {

    private void OnSoundPlay(string soundName)
    {
        Sound sound = (Sound)System.Enum.Parse(typeof(Sound), soundName);

        SoundManager.instance.Play(sound);
    }

    void OnEndCutScene()
    {
        SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
    }

}
