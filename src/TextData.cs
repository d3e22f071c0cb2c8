/*
 * Serializable row types that keep private serialized fields behind plain get/set properties. One
 * type holds per-level player balancing values. The other two share identical columns: id,
 * English, Swedish, Dutch, Danish and comments. Localizer uses them as rows for UI text and for
 * hints.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerBalancingData
{
    /// <summary>
    /// SerializeField lets Unity store private fields under their field names. Renaming a field
    /// loses its stored values in existing assets.
    /// </summary>
    [SerializeField]
    private int level;

    /// <summary>
    /// XP amounts are long, unlike the int hero stats.
    /// </summary>
    [SerializeField]
    private long xpneeded;

    /// <summary>
    /// Stored independently of xpneeded; nothing here derives one from the other.
    /// </summary>
    [SerializeField]
    private long cumulativexpneeded;

    [SerializeField]
    private int herohitpoints;

    [SerializeField]
    private int herostrength;

    [SerializeField]
    private int herodefense;

    /// <summary>
    /// The three modifiers are floats; nothing in this type applies them to the hero stats.
    /// </summary>
    [SerializeField]
    private float hitpointsmodifier;

    [SerializeField]
    private float strengthmodifier;

    [SerializeField]
    private float defensemodifier;

    [SerializeField]
    private float playerlevelbalancing;

    /// <summary>
    /// Every property is a plain pass-through with no validation, so any value, including a
    /// negative one, is stored as given.
    /// </summary>
    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
        }
    }

    public long Xpneeded
    {
        get
        {
            return xpneeded;
        }

        set
        {
            xpneeded = value;
        }
    }

    public long Cumulativexpneeded
    {
        get
        {
            return cumulativexpneeded;
        }

        set
        {
            cumulativexpneeded = value;
        }
    }

    public int Herohitpoints
    {
        get
        {
            return herohitpoints;
        }

        set
        {
            herohitpoints = value;
        }
    }

    public int Herostrength
    {
        get
        {
            return herostrength;
        }

        set
        {
            herostrength = value;
        }
    }

    public int Herodefense
    {
        get
        {
            return herodefense;
        }

        set
        {
            herodefense = value;
        }
    }

    public float Hitpointsmodifier
    {
        get
        {
            return hitpointsmodifier;
        }

        set
        {
            hitpointsmodifier = value;
        }
    }

    public float Strengthmodifier
    {
        get
        {
            return strengthmodifier;
        }

        set
        {
            strengthmodifier = value;
        }
    }

    public float Defensemodifier
    {
        get
        {
            return defensemodifier;
        }

        set
        {
            defensemodifier = value;
        }
    }

    public float Playerlevelbalancing
    {
        get
        {
            return playerlevelbalancing;
        }

        set
        {
            playerlevelbalancing = value;
        }
    }
}

/// <summary>
/// Localizer matches Localizerid with exact, case-sensitive string equality and reads only English
/// from these rows.
/// </summary>
[Serializable]
public class SFHintsInfoData
{
    [SerializeField]
    private string localizerid;

    [SerializeField]
    private string english;

    /// <summary>
    /// The Swedish, Dutch and Danish columns are stored, but Localizer never reads them.
    /// </summary>
    [SerializeField]
    private string swedish;

    [SerializeField]
    private string dutch;

    [SerializeField]
    private string danish;

    [SerializeField]
    private string comments;

    public string Localizerid
    {
        get
        {
            return localizerid;
        }

        set
        {
            localizerid = value;
        }
    }

    public string English
    {
        get
        {
            return english;
        }

        set
        {
            english = value;
        }
    }

    public string Swedish
    {
        get
        {
            return swedish;
        }

        set
        {
            swedish = value;
        }
    }

    public string Dutch
    {
        get
        {
            return dutch;
        }

        set
        {
            dutch = value;
        }
    }

    public string Danish
    {
        get
        {
            return danish;
        }

        set
        {
            danish = value;
        }
    }

    /// <summary>
    /// The property is named COMMENTS in capitals while its backing field is lowercase; only the
    /// field name affects serialization.
    /// </summary>
    public string COMMENTS
    {
        get
        {
            return comments;
        }

        set
        {
            comments = value;
        }
    }
}

/// <summary>
/// Same columns as SFHintsInfoData but a separate type, which is why Localizer keeps one overload
/// per row type.
/// </summary>
[Serializable]
public class SFTextLocalizedData
{
    [SerializeField]
    private string localizerid;

    [SerializeField]
    private string english;

    [SerializeField]
    private string swedish;

    [SerializeField]
    private string dutch;

    [SerializeField]
    private string danish;

    [SerializeField]
    private string comments;

    public string Localizerid
    {
        get
        {
            return localizerid;
        }

        set
        {
            localizerid = value;
        }
    }

    public string English
    {
        get
        {
            return english;
        }

        set
        {
            english = value;
        }
    }

    public string Swedish
    {
        get
        {
            return swedish;
        }

        set
        {
            swedish = value;
        }
    }

    public string Dutch
    {
        get
        {
            return dutch;
        }

        set
        {
            dutch = value;
        }
    }

    public string Danish
    {
        get
        {
            return danish;
        }

        set
        {
            danish = value;
        }
    }

    public string COMMENTS
    {
        get
        {
            return comments;
        }

        set
        {
            comments = value;
        }
    }
}
