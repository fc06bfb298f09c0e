/*
 * At Start, creates one LevelItem under content per level, numbered from 1 in list order; the
 * third level shows 3.
 */
using UnityEngine;

public class LevelsFiller : MonoBehaviour {

    [SerializeField] LevelItem levelItemPfb;
    [SerializeField] Transform content;

    void Start()
    {
        var index = 1;
        foreach (var i in GameManager.Instance.levels)
        {
            // worldPositionStays false keeps the prefab's local layout under content.
            var item = Instantiate(levelItemPfb, content, false);
            item.Init(i, index++);
        }
    }
}
