/*
 * Holds the game's tunable values and fills them from an XML resource. GameSettings stores the
 * values as plain properties, and DefaultGameSettings sets starting values in its constructor.
 * XmlGameSettings keeps those defaults, and its Init opens a resource file, loads one resource and
 * overwrites each property whose public name matches an XML element, converting the element text
 * with PropertyParser. Init has to run before the file's values take effect, and it registers a
 * GAME_STOPPING listener that disposes the resource and file. Parse, lookup and XML errors are
 * logged, and the affected values keep their defaults.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ClosedCAVE.Events;
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Resources;
using OpenTK;

namespace ClosedCAVE.Configuration
{
  public class GameSettings : IGameSettings
  {
    #region IGameSettings implementation

    private int mAspectRatio;

    public int AspectRatio
    {
      get { return mAspectRatio; }
      set { mAspectRatio = value; }
    }

    private int mGraphicsWidth;

    public int GraphicsWidth
    {
      get { return mGraphicsWidth; }
      set { mGraphicsWidth = value; }
    }

    private int mGraphicsHeight;

    public int GraphicsHeight
    {
      get { return mGraphicsHeight; }
      set { mGraphicsHeight = value; }
    }

    private WindowState mWindowState;

    /// <summary>
    /// Only XmlSerializer reads this attribute; XmlGameSettings.Init ignores it and converts the
    /// element text through PropertyParser instead.
    /// </summary>
    [XmlElement(typeof(string))]
    public WindowState WindowState
    {
      get { return mWindowState; }
      set { mWindowState = value; }
    }

    private int mWindowWidth;

    public int WindowWidth
    {
      get { return mWindowWidth; }
      set { mWindowWidth = value; }
    }

    private int mWindowHeight;

    public int WindowHeight
    {
      get { return mWindowHeight; }
      set { mWindowHeight = value; }
    }

    private int mTargetFramerate;

    public int TargetFramerate
    {
      get { return mTargetFramerate; }
      set { mTargetFramerate = value; }
    }

    private int mTargetUpdaterate;

    public int TargetUpdaterate
    {
      get { return mTargetUpdaterate; }
      set { mTargetUpdaterate = value; }
    }

    private int mEventProcessingMillis;

    public int EventProcessingMillis
    {
      get { return mEventProcessingMillis; }
      set { mEventProcessingMillis = value; }
    }

    #endregion
  }

  public class DefaultGameSettings : GameSettings
  {
    public DefaultGameSettings()
    {
      AspectRatio = 125;

      GraphicsWidth = 2560;
      GraphicsHeight = 2048;

      WindowState = WindowState.Normal;
      WindowWidth = 1024;
      WindowHeight = 768;

      // These values remain in effect whenever XmlGameSettings finds no matching element, finds an
      // empty one, or fails to parse its text.
      TargetFramerate = 60;
      TargetUpdaterate = 60;
      EventProcessingMillis = 12;
    }
  }

  /// <summary>
  /// WindowState is handled before the TypeCode switch because Type.GetTypeCode of an enum returns
  /// its underlying integer code (Int32 here), which would otherwise send the name to Int32.Parse.
  /// </summary>
  public class PropertyParser
  {
    /// <summary>
    /// Converts a text value to pType. Returns null for a null value or a type it does not handle.
    /// Parse failures, an unknown WindowState name among them, throw FormatException or
    /// OverflowException.
    /// </summary>
    public Object Parse(String pValue, Type pType)
    {
      if (pType == null)
      {
        throw new ArgumentNullException("pType");
      }

      if (pValue == null)
        return null;

      if (pType == typeof(WindowState))
      {
        // Matching is exact and case-sensitive; "normal" throws FormatException.
        switch (pValue)
        {
          case "Normal":
            return WindowState.Normal;
          case "Fullscreen":
            return WindowState.Fullscreen;
          case "Maximized":
            return WindowState.Maximized;
          case "Minimized":
            return WindowState.Minimized;
        }
        throw new FormatException("Unknown WindowState: " + pValue);
      }

      // The Parse calls use the current culture, so whether "1.5" or "1,5" is accepted as a Double
      // depends on the machine's locale.
      switch (Type.GetTypeCode(pType))
      {
        case TypeCode.Boolean:
          return Boolean.Parse(pValue);
        case TypeCode.Byte:
          return Byte.Parse(pValue);
        case TypeCode.Char:
          return Char.Parse(pValue);
        case TypeCode.DateTime:
          return DateTime.Parse(pValue);
        case TypeCode.Decimal:
          return Decimal.Parse(pValue);
        case TypeCode.Double:
          return Double.Parse(pValue);
        case TypeCode.Int16:
          return Int16.Parse(pValue);
        case TypeCode.Int32:
          return Int32.Parse(pValue);
        case TypeCode.Int64:
          return Int64.Parse(pValue);
        case TypeCode.SByte:
          return SByte.Parse(pValue);
        case TypeCode.Single:
          return Single.Parse(pValue);
        case TypeCode.String:
          return pValue;
        case TypeCode.UInt16:
          return UInt16.Parse(pValue);
        case TypeCode.UInt32:
          return UInt32.Parse(pValue);
        case TypeCode.UInt64:
          return UInt64.Parse(pValue);
        // Empty stands for a null type, which is rejected above; any type not listed falls through to the final null.
        case TypeCode.Empty:
          return null;
      }
      return null;
    }
  }

  /// <summary>
  /// Dispose expects Init to have run, since mResource is assigned only there, and it releases the
  /// resource before the file that owns it.
  /// </summary>
  public class XmlGameSettings : DefaultGameSettings, IDisposable
  {
    private static readonly String TAG = Log.Tag(typeof(XmlGameSettings));

    private IResourceFile mResourceFile;
    private String mResourceID;
    private IResource mResource;
    private PropertyParser mParser;

    public XmlGameSettings(IResourceFile pResourceFile, String pResourceID)
    {
      if (pResourceFile == null)
        throw new ArgumentNullException("pResourceFile");

      mResourceFile = pResourceFile;
      mResourceID = pResourceID;

      mParser = new PropertyParser();
    }

    public void Init()
    {
      // The file is opened before LoadResource, which reads from it.
      mResourceFile.Open();
      mResource = mResourceFile.LoadResource(mResourceID);

      // register the OnGameStopping, as we want to close the resource file
      GameEngine.EventManager.RegisterEventListener(SystemEvents.GAME_STOPPING.EventType, OnGameStopping);

      // Skipping comments and whitespace leaves the Text nodes holding only element values.
      var settings = new XmlReaderSettings();
      settings.IgnoreComments = true;
      settings.IgnoreWhitespace = true;

      // Disposing the StreamReader at the end of the block also closes mResource.Data; BOM
      // detection is off, so the text is always decoded as UTF-8.
      using (var sr = new StreamReader(mResource.Data, Encoding.UTF8, false))
      {
        try
        {
          var reader = XmlReader.Create(sr, settings);

          String elementName = null, elementValue = null;

          // Example: <Settings><WindowWidth>1280</WindowWidth></Settings> sets the name to
          // Settings and then WindowWidth, and stores the text 1280. The WindowWidth end tag
          // applies it, and the Settings end tag finds no value and is skipped. A self-closing
          // element produces no EndElement, and <X></X> has no text, so both leave the default.
          while (reader.Read())
          {
            switch (reader.NodeType)
            {
              case XmlNodeType.Element:
                elementName = reader.LocalName;
                break;

              case XmlNodeType.Text:
                elementValue = reader.Value;
                break;

              case XmlNodeType.EndElement:
                if (elementName != null && elementValue != null)
                {
                  SetPropertyFromElement(elementName, elementValue);
                  // Clearing the value keeps a later end tag without its own text from applying it
                  // a second time; the name is not cleared and is replaced by the next start tag.
                  elementValue = null;
                }
                break;

              case XmlNodeType.Attribute:

                break;
              case XmlNodeType.Whitespace:
                break;
            }
          }
        }
        catch (XmlException e)
        {
          // Properties applied before the malformed part stay set, and the rest keep their
          // defaults.
          Log.e(TAG, "Failed to read the Xml-configuration file '{0}'", mResource.ID);
          Log.v(TAG, e.ToString());
        }
      }
    }

    /// <summary>
    /// Looks up a public property on the runtime type by the exact, case-sensitive element name.
    /// For example, "WindowState" with the value "Fullscreen" is parsed to WindowState.Fullscreen
    /// and assigned. An unknown name or an unparsable value is logged, and the property is left
    /// unchanged.
    /// </summary>
    private void SetPropertyFromElement(String pName, String pValue)
    {
      if (pName == null)
      {
        throw new ArgumentNullException("pName");
      }

      if (pValue == null)
      {
        Log.w(TAG, "Could not read property '{0}' from settings, missing a value", pName);
        return;
      }

      try
      {
        // GetProperty throws AmbiguousMatchException when more than one public property has this
        // name, for example when one hides another with new.
        PropertyInfo property = GetType().GetProperty(pName);

        if (property == null)
        {
          Log.d(TAG, "Could not set property '{0}', no such property is available", pName);
          return;
        }

        Type propertyType = property.PropertyType;

        object propertyValue;

        try
        {
          propertyValue = mParser.Parse(pValue, propertyType);
        }
        catch (FormatException e)
        {
          Log.w(TAG,
            "Could not parse properties '{0}' value '{1}' to type '{2}', the value has the wrong format", pName, pValue,
            propertyType);
          Log.v(TAG, e.ToString());
          return;
        }
        catch (OverflowException e)
        {
          Log.w(TAG,
            "Could not parse properties '{0}' value '{1}' to type '{2}', the value exceeds the allowed range: {3}", pName,
            pValue, propertyType, e.Message);
          Log.v(TAG, e.ToString());
          return;
        }

        // The null argument means the property has no index parameters.
        property.SetValue(this, propertyValue, null);

        // The format {0, -22} left-aligns the name in a 22-character column so the logged values
        // line up.
        Log.d(TAG, "{0, -22}: {1}", pName, propertyValue);
      }
      catch (AmbiguousMatchException e)
      {
        Log.e(TAG, "Could not apply attribute-value '{0}' to a property, the property-name is ambiguous", pName);
        Log.v(TAG, e.ToString());
      }
    }

    public void Dispose()
    {
      mResource.Dispose();
      mResourceFile.Dispose();
    }

    /// <summary>
    /// Runs when GAME_STOPPING fires and releases the resource and file opened in Init.
    /// </summary>
    private void OnGameStopping(Int32 pEventType, Object pEventData)
    {
      Dispose();
    }

  }

}
