/*
 * Asset, created from Unity's Create menu, holding the list of CharacterSpec entries.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "CharacterManager", menuName = "GoodToBeFirst/CharacterManager", order = 0)]
public class CharacterManager : SingletonScriptableObject<CharacterManager>
{
    public List<CharacterSpec> specs;
}
