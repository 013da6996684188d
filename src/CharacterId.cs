using UnityEngine;

/// <summary>
/// Assigns each player a 1-based id, cycling through the specs in CharacterManager.
/// </summary>
public class CharacterId : MonoBehaviour
{
    public static int nextId;
    public int id;
    public CharacterSpec spec;
    
    // Start is called before the first frame update
    void Start()
    {
        UpdateId();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateId();
    }

    void UpdateId()
    {
        // A positive id set in the editor is kept; otherwise ids are handed out in spawn order,
        // wrapping, e.g. with 4 specs the fifth player gets id 1.
        if (id <= 0)
        {
            id = (nextId % CharacterManager.instance.specs.Count) + 1;
            ++nextId;
        }
        // Rerun every frame so spec edits or list changes are picked up.
        spec = CharacterManager.instance.specs[id - 1];
    }
}
