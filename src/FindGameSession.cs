/*
 * Builds a level's answer list from its picture prefab. Each difference marker's anchored position
 * becomes one PictureAnswer, in the prefab's array order, and the level data is kept alongside.
 */
using System;
using UnityEngine;

public class FindGameSession
{
    public FindGameSession(LevelVO levelVo)
    {
        RawLevel = levelVo;
        Answers = Array.ConvertAll<DiffItem, PictureAnswer>(levelVo.PicturePrefab.diffItems,
            x =>
            {
                return new PictureAnswer(x.GetComponent<RectTransform>().anchoredPosition);
            }
        );
    }

    public LevelVO RawLevel
    {
        get;
        private set;
    }

    public PictureAnswer[] Answers
    {
        get;
        private set;
    }
}
