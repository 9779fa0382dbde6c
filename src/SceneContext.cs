using UnityEngine;

/// <summary>
/// A base class which represent all information of a scene, you can inherit it to customize a context for your own scene.
/// </summary>
public class SceneContext
{

    /// <summary>
    /// BuildName is the scene name in the build settings; a null or empty buildName makes it equal
    /// to name.
    /// </summary>
    public SceneContext(string name, string buildName = null)
    {
        Name = name;
        if (string.IsNullOrEmpty(buildName))
        {
            BuildName = Name;
        }
        else
        {
            BuildName = buildName;
        }
    }

    /// <summary>
    /// Gets the name of the scene.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
        get;
        protected set;
    }

    /// <summary>
    /// Gets the name of the scene built in build setting.
    /// </summary>
    /// <value>The name of the build.</value>
    public string BuildName
    {
        get;
        protected set;
    }


    /// <summary>
    /// Settable by anyone, unlike Name and BuildName, which only subclasses can change.
    /// </summary>
    public string comeScene { get;set;}

}
