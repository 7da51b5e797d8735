/*
 * Base for per-scene save and pause hooks whose virtual methods do nothing here; Awake publishes
 * the most recently awakened instance in the static get.
 */
using UnityEngine;

public class CurrentSceneSaver : MonoBehaviour
{
    public static CurrentSceneSaver get;
    public SceneCode sceneIdentification;

    protected virtual void Awake() {
        get = this;
    }

    public virtual void Load (string save) {}
    public virtual string Save () {
        return string.Empty;
    }
    public string SaveCode () {
        // Writes the scene enum as its integer, so a value of 3 becomes "3".
        return string.Empty + (int) sceneIdentification;
    }
    public virtual void StopAllSound() {}
    public virtual bool MenuAppearanceAllowed() {
        return true;
    }
    public virtual void Pause () {}
    public virtual void Resume () {}
}
