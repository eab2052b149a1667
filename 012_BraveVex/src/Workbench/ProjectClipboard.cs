using System;

namespace BraveVex.Workbench
{
  /// <summary>
  /// Poor man's project clipboard. Serves the single purpose to be a intermediary storage for
  /// copy/pasting of inter-project data.
  /// </summary>
  static class ProjectClipboard
  {
    /// <summary>
    /// Storage variable.
    /// </summary>
    private static object content;

    /// <summary>
    /// Returns the clipboard contains objects of a specified type.
    /// </summary>
    /// <typeparam name="T">the type to be checked</typeparam>
    /// <returns>true if the clipboard contains objects of the specified type and false of it doesn't.</returns>
    public static bool ContainsData<T>()
    {
      // The is check is false when content is null, so an empty clipboard never reports any type,
      // including reference types.
      return content is T;
    }

    /// <summary>
    /// Sets this objects content.
    /// </summary>
    /// <typeparam name="T">The type of the object to be used</typeparam>
    /// <param name="data">The object to be set as clipboard content</param>
    public static void SetData<T>(T data)
    {
      // The type argument is ignored; any previous content is replaced whatever its type.
      content = data;
    }

    /// <summary>
    /// Gets the the clipboards content.
    /// </summary>
    /// <typeparam name="T">The type of the object contained in the clipboard</typeparam>
    /// <returns>The objects contained in the clipboard</returns>
    public static T GetData<T>() 
    {
      if (ContainsData<T>())
      {
        // Content is shared by reference; a pasted object is the same instance that was stored,
        // not a copy.
        return (T)content;
      }

      // Also thrown when the clipboard is empty, because ContainsData is false for null.
      throw new InvalidCastException("The clipboard contains no data of type " + GetTypeName<T>());
    }

    /// <summary>
    /// Gets the name of a type.
    /// </summary>
    /// <typeparam name="T">The type for which the name should be retrieved</typeparam>
    /// <returns>The name of the type</returns>
    private static string GetTypeName<T>()
    {
      return typeof(T).Name;
    }
  }
}
