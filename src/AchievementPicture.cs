/*
 * Maps achievement types to textures set in the inspector and returns a fallback texture for any
 * type without an entry. The lookup is built in Awake, so GetPicture depends on Awake having run
 * first. The int overload casts the number straight to the enum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SLinq;

public class AchievementPicture : MonoBehaviour
{
    public Texture2D fallbackPicture;

    [Serializable]
    public class PictureInfo
    {
        public Achievements.Type type;
        public Texture2D picture;
    }
    public PictureInfo[] picturesData;
    Dictionary<Achievements.Type, Texture2D> pictures;

    void Awake()
    {
        pictures = picturesData.ToDictionary(pi => pi.type, pi => pi.picture);
    }

    public Texture2D GetPicture(int achievement)
    {
        return GetPicture((Achievements.Type)achievement);
    }

    public Texture2D GetPicture(Achievements.Type achievement)
    {
        if (pictures.ContainsKey(achievement))
            return pictures[achievement];
        return fallbackPicture;
    }
}
