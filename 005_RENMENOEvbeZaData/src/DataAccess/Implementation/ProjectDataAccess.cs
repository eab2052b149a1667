using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.Cables;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace RENMENO.EvbeZa.Data.DataAccess.Implementation
{
  public class ProjectDataAccess : IProjectDataAccess
  {
    /// <summary>
    /// Must be set before LoadProject. It is invoked last with the finished project, and if it is
    /// null the resulting exception is reported as an invalid project file.
    /// </summary>
    public Action<IManagedEntity> FnAttach { get; set; }

    /// <summary>
    /// Maps a tracker to its subgenerator's index string; AddSubgenerators fills it and
    /// AddMPPTrackers reads it. A tracker connected from two subgenerators makes Add throw during
    /// save.
    /// </summary>
    private Dictionary<MPPTracker, string> serializerMppLinkList;
    /// <summary>
    /// One counter shared by all subgenerators of a save, so indices are unique in the file: three
    /// subgenerators in total get "0", "1" and "2".
    /// </summary>
    private int serializerMppLinkIndex;
    /// <summary>
    /// Maps an index string to its subgenerator; GetSubgenerators fills it and GetMPPTrackers reads
    /// it. A duplicate index in a file makes Add throw, and the load reports that as an invalid
    /// file.
    /// </summary>
    private Dictionary<string, Subgenerator> deserializerMppLinkList;
    private XmlWriterSettings xmlWriterSettings { get; set; }
    private XmlSerializerNamespaces namespaces { get; set; }
    /// <summary>
    /// Written as fileVersion on save, and loading rejects any file with a higher version. Version
    /// compares its parts as numbers, so "2.20" has minor 20 and "2.3" counts as lower.
    /// </summary>
    private Version supportedVersion;

    public ProjectDataAccess()
    {
      supportedVersion = new Version("2.20");

      // Xml serialization initialization, set empty namespaces to keep output clear
      xmlWriterSettings = new XmlWriterSettings();
      xmlWriterSettings.OmitXmlDeclaration = true;
      xmlWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

      namespaces = new XmlSerializerNamespaces();
      namespaces.Add("", "");
    }

    public Project LoadProject(string path)
    {
      deserializerMppLinkList = new Dictionary<string, Subgenerator>();

      try
      {
        var xElement = XElement.Load(path);
        // A missing fileVersion attribute or an unparsable value throws here and ends in the
        // generic invalid-file message.
        var fileVersion = new Version(xElement.Attribute("fileVersion").Value);
        // Thrown as InvalidDataException, so the first catch passes it on with this message
        // instead of the generic one.
        if (fileVersion > supportedVersion)
          throw new InvalidDataException(string.Format("The program version is older than {0} and has to be updated! Loading canceled.", fileVersion));

        // Deserialize simple entities and location
        var project = Deserialize<Project>(xElement);
        // Location lives in its own child element; an empty element, which is what a null Location
        // saves as, loads as null.
        project.Location = Deserialize<Location>(xElement.Element("Location"));

        // Get cable info
        project.CableAc2 = GetCable(xElement);
        // Within each subproject, generators are read before subinstallations, so the subgenerator
        // indices are registered before trackers look them up.
        GetSubprojects(project, xElement);

        deserializerMppLinkList.Clear();

        // Fix project settings
        FixProject(project, fileVersion);
        // FixProject runs first, so the attached project already holds the upgraded values.
        FnAttach(project);

        return project;

      }
      catch (InvalidDataException ex)
      {
        throw ex;
      }
      catch (Exception)
      {
        // Any other failure, such as malformed XML, a missing element, an unknown cable name or a
        // null FnAttach, becomes this message with the path.
        throw new InvalidDataException(string.Format("The file \"{0}\" doesn't seem to be a valid project file!", path));
      }
    }

    /// <summary>
    /// Upgrades values from older files and clears PowerFactor whatever the version. Example: a
    /// file marked 2.9 is below 2.10 (minor 9 &lt; 10), so a PowerFactor of 0.95 becomes
    /// CustomPowerFactor 0.95 and a null one becomes 1, and then both PowerFactor values are set to
    /// null.
    /// </summary>
    private void FixProject(Project project, Version documentVersion)
    {
      // A lazy query, run again by each loop below over the same subinstallations.
      IEnumerable<Subinstallation> allSubintallations = project.Subprojects.SelectMany(x => x.Subinstallations);

      if (documentVersion < new Version("2.10"))
      {
        foreach (var subinstallation in allSubintallations)
        {
          // This copy must come before the loop below clears PowerFactor, or the old value would
          // be lost.
          subinstallation.CustomPowerFactor = subinstallation.PowerFactor ?? 1;
        }
        project.DemandsMaxImbalanceLoad = true;
        project.GridVoltageTolerance = 0.1;
        project.MediumGridVoltage = 20000;

        // A nonzero AC2 cable length marks the project as having an AC sub-distribution.
        if (project.CableAc2.Length != 0)
        {
          project.HasACSubDistribution = true;
        }
      }

      // Runs for every file version, so PowerFactor is null on each subinstallation after loading.
      foreach (var subinstallation in allSubintallations)
      {
        subinstallation.PowerFactor = null;
      }
    }

    /// <summary>
    /// Builds the whole tree in memory and writes the file only at the end, so a failure while
    /// building leaves the target file untouched. The project's, subinstallations' and trackers'
    /// cables must not be null, because AddCable reads their type and material names.
    /// </summary>
    public void SaveProject(Project project, string path)
    {
      serializerMppLinkList = new Dictionary<MPPTracker, string>();
      serializerMppLinkIndex = 0;

      // Serialize simple entities
      var xElement = Serialize("Project", project);

      xElement.Add(Serialize("Location", project.Location));
      // Files are stamped with supportedVersion, whatever version they were loaded from.
      xElement.Add(new XAttribute("fileVersion", supportedVersion));

      AddCable(project.CableAc2, xElement);

      AddSubprojects(project, xElement);

      serializerMppLinkList.Clear();

      xElement.Save(path);
    }

    private void GetSubprojects(Project project, XElement element)
    {
      // If the Subprojects element is missing, the call to Elements() throws and the load fails.
      var subprojectsElements = element.Element("Subprojects");
      foreach (var item in subprojectsElements.Elements())
      {
        var subproject = Deserialize<Subproject>(item);
        // Generators come before subinstallations so this subproject's subgenerator indices exist
        // when its trackers are read.
        GetGenerators(subproject, item);
        GetSubinstallations(subproject, item);
        project.Subprojects.Add(subproject);
        subproject.Parent = project;
      }
    }

    private void AddSubprojects(Project project, XElement element)
    {
      var subprojectsElements = new XElement("Subprojects");
      XElement xElement;
      foreach (var item in project.Subprojects)
      {
        xElement = Serialize("Subproject", item);
        // Generators are written first so the trackers written next find their subgenerator's
        // index in serializerMppLinkList.
        AddGenerators(item, xElement);
        AddSubinstallations(item, xElement);
        subprojectsElements.Add(xElement);
      }
      element.Add(subprojectsElements);
    }

    private void GetGenerators(Subproject subproject, XElement element)
    {
      var generatorsElements = element.Element("Generators");
      // AddGenerators writes this element even for an empty list; HasElements skips the empty
      // case, while a missing element throws.
      if (generatorsElements.HasElements)
      {
        foreach (var item in generatorsElements.Elements())
        {
          var generator = Deserialize<Generator>(item);
          GetSubgenerators(generator, item);
          subproject.Generators.Add(generator);
          generator.Parent = subproject;
        }
      }
    }

    private void AddGenerators(Subproject subproject, XElement element)
    {
      var generatorsElements = new XElement("Generators");
      XElement xElement;
      foreach (var item in subproject.Generators)
      {
        xElement = Serialize("Generator", item);
        AddSubgenerators(item, xElement);
        generatorsElements.Add(xElement);
      }
      element.Add(generatorsElements);
    }

    private void GetSubgenerators(Generator generator, XElement element)
    {
      var subgeneratorsElements = element.Element("Subgenerators");
      if (subgeneratorsElements.HasElements)
      {
        Subgenerator subgenerator;
        string mppTrackerId;
        foreach (var subgeneratorsElement in subgeneratorsElements.Elements())
        {
          subgenerator = Deserialize<Subgenerator>(subgeneratorsElement);
          // AddSubgenerators writes this index child for every subgenerator, connected or not.
          mppTrackerId = subgeneratorsElement.Element("MPPTracker").Value;
          deserializerMppLinkList.Add(mppTrackerId, subgenerator);
          generator.Subgenerators.Add(subgenerator);
          subgenerator.Parent = generator;
        }
      }
    }

    private void AddSubgenerators(Generator generator, XElement element)
    {
      var subgeneratorsElements = new XElement("Subgenerators");
      XElement xElement, mppLinkElement;
      foreach (var item in generator.Subgenerators)
      {
        xElement = Serialize("Subgenerator", item);
        mppLinkElement = new XElement("MPPTracker");
        // Every subgenerator takes a number, so unconnected ones still use up an index.
        mppLinkElement.Value = (serializerMppLinkIndex++).ToString();
        if (item.ConnectedMPPTracker != null)
          serializerMppLinkList.Add(item.ConnectedMPPTracker, mppLinkElement.Value);
        xElement.Add(mppLinkElement);
        subgeneratorsElements.Add(xElement);
      }
      element.Add(subgeneratorsElements);
    }

    private void GetSubinstallations(Subproject subproject, XElement element)
    {
      var subinstallationsElements = element.Element("Subinstallations");
      if (subinstallationsElements.HasElements)
      {
        foreach (var item in subinstallationsElements.Elements())
        {
          var subinstallation = Deserialize<Subinstallation>(item);
          subinstallation.CableAC1 = GetCable(item);
          GetMPPTrackers(subinstallation, item);
          subproject.Subinstallations.Add(subinstallation);
          subinstallation.Parent = subproject;
        }
      }
    }

    private void AddSubinstallations(Subproject subproject, XElement element)
    {
      var subinstallationsElements = new XElement("Subinstallations");
      XElement xElement;
      foreach (var item in subproject.Subinstallations)
      {
        xElement = Serialize("Subinstallation", item);
        AddCable(item.CableAC1, xElement);
        AddMPPTrackers(item, xElement);
        subinstallationsElements.Add(xElement);
      }
      element.Add(subinstallationsElements);
    }

    private void GetMPPTrackers(Subinstallation subinstallation, XElement element)
    {
      var mppTrackersElements = element.Element("MPPTrackers");
      MPPTracker mppTracker;
      XElement mppLinkElement;
      foreach (var item in mppTrackersElements.Elements())
      {
        mppTracker = Deserialize<MPPTracker>(item);
        mppTracker.CableDC = GetCable(item);
        // A tracker without a connection carries an empty Subgenerator element, which matches no
        // index, so the link stays unset.
        mppLinkElement = item.Element("Subgenerator");
        if (deserializerMppLinkList.ContainsKey(mppLinkElement.Value))
        {
          // The link is set in both directions, matching the two references that the save helpers
          // read.
          mppTracker.ConnectedSubgenerator = deserializerMppLinkList[mppLinkElement.Value];
          deserializerMppLinkList[mppLinkElement.Value].ConnectedMPPTracker = mppTracker;
        }
        subinstallation.MPPTrackers.Add(mppTracker);
        mppTracker.Parent = subinstallation;
      }
    }

    private void AddMPPTrackers(Subinstallation subinstallation, XElement element)
    {
      var mppTrackersElements = new XElement("MPPTrackers");
      XElement xElement, mppLinkElement;
      foreach (var item in subinstallation.MPPTrackers)
      {
        xElement = Serialize("MPPTracker", item);
        AddCable(item.CableDC, xElement);
        mppLinkElement = new XElement("Subgenerator");
        // A tracker whose subgenerator was not indexed earlier in this save gets an empty element
        // and loads unconnected.
        if (serializerMppLinkList.ContainsKey(item))
        {
          mppLinkElement.Value = serializerMppLinkList[item];
        }
        xElement.Add(mppLinkElement);
        mppTrackersElements.Add(xElement);
      }
      element.Add(mppTrackersElements);
    }
    
    /// <summary>
    /// Type and material are stored by name and matched against CableType.AllCables and
    /// CableMaterial.Materials; Single throws unless exactly one entry has that name, which fails
    /// the load.
    /// </summary>
    private Cable GetCable(XElement element)
    {
      var cableElement = element.Element("Cable");
      var cable = Deserialize<Cable>(cableElement);
      var typeName = cableElement.Element("Type").Value;
      cable.CableType = CableType.AllCables.Single(x => x.Name == typeName);
      var materialName = cableElement.Element("Material").Value;
      cable.Material = CableMaterial.Materials.Single(x => x.Name == materialName);
      return cable;
    }

    private void AddCable(Cable cable, XElement element)
    {
      // The Type and Material children added here also make sure the Cable element has child
      // elements, so Deserialize does not return null for it on load.
      var xElement = Serialize("Cable", cable);
      xElement.Add(new XElement("Type", cable.CableType.Name));
      xElement.Add(new XElement("Material", cable.Material.Name));
      element.Add(xElement);
    }

    /// <summary>
    /// The name argument only names the empty element written for a null source. Otherwise
    /// XmlSerializer names the root from the runtime type of source.
    /// </summary>
    private XElement Serialize(string name, object source)
    {
      XElement element;
      if (source != null)
      {
        StringWriter stringWriter = new StringWriter();
        XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings);
        XmlSerializer xmlSerializer = new XmlSerializer(source.GetType());
        xmlSerializer.Serialize(xmlWriter, source, namespaces);
        // The text is parsed back into an XElement so the caller can attach it to the tree.
        element = XElement.Parse(stringWriter.ToString());
        xmlWriter.Close();
        stringWriter.Dispose();
      }
      else
      {
        element = new XElement(name);
      }
      return element;
    }

    /// <summary>
    /// Returns default(T) for an element without child elements, which is how a null saved by
    /// Serialize comes back; an object whose XML has no child elements also loads as default. The
    /// element's name must match the root that XmlSerializer expects for T.
    /// </summary>
    private T Deserialize<T>(XElement source)
    {
      T result;
      if (source.HasElements)
      {
        StringReader stringReader = new StringReader(source.ToString());
        XmlReader xmlReader = XmlReader.Create(stringReader);
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        result = (T)xmlSerializer.Deserialize(xmlReader);
      }
      else
      {
        result = default(T);
      }
      return result;
    }
  }
}
