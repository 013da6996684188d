using UnityEngine;

public class ItemOwnerId : MonoBehaviour
{
    /// <summary>
    /// Zero or less means pick a random player at start.
    /// </summary>
    public int ownerId;
    public CharacterSpec ownerSpec;
    // Start is called before the first frame update
    void Start()
    {
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        if (ownerId <= 0)
        {
            // Int range excludes its max, so this yields 1 through Count.
            ownerId = Random.Range(1, CharacterManager.instance.specs.Count + 1);
        }

        ownerSpec = CharacterManager.instance.specs[ownerId - 1];
    }
}
