/*
 * Builds a Project from an older XML project file. LoadProject checks the file version, creates
 * each domain object through its parameterless constructor, and fills one Subproject from the
 * UserValues section. Generators are read first, from parallel child lists indexed by generator
 * position. Next comes the single Subinstallation, which scales each generator's module count by
 * the inverter count, and then one MPP tracker per generator is added to it. Generators left with
 * zero modules are removed last, the finished project is passed to FnAttach, and saving always
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using System.Globalization;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Cables;

namespace RENMENO.EvbeZa.Data.DataAccess.Implementation
{
     public class ProjectImportDataAccess : IProjectDataAccess
     {
          /// <summary>
          /// Files whose version is lower than this are rejected. Version compares component by
          /// component, so "1.6" is rejected: its minor part 6 is below 53.
          /// </summary>
          private readonly Version minSupportedVersion = new Version("1.53");
          private readonly IFormatProvider _format = CultureInfo.InvariantCulture;

          /// <summary>
          /// LoadProject invokes this on the completed project as its final step, so it must be
          /// assigned before loading.
          /// </summary>
          public Action<IManagedEntity> FnAttach { get; set; }

          #region "Loading"

          public Project LoadProject(string path)
          {
               XElement xml = XElement.Load(path);
               string fileversion = xml.Element("Version").Value;
               // Takes the text after the first 'V' of the Version element, so "V1.60" gives
               // "1.60" and passes the check. A value without any 'V' splits into a single part,
               // and the index 1 throws.
               Version version = new Version(fileversion.Split('V')[1]);

               if (version < this.minSupportedVersion)
               {
                    throw new InvalidDataException(string.Format("The file version of project \"{0}\" is not supported. Loading canceled.", path));
               }

               Project prj = GetDomainTypeObject<Project>();
               LoadBasicProjectData(prj, xml);
               Subproject subprj = GetDomainTypeObject<Subproject>();

               // The order matters. LoadSubinstallation scales the module counts of generators
               // that are already loaded, and LoadAllMPPTrackers adds trackers to
               // Subinstallations[0], which exists only after LoadSubinstallation has run.
               LoadAllGenerators(subprj, xml.Element("UserValues"));
               LoadSubinstallation(subprj, xml.Element("UserValues"));
               LoadAllMPPTrackers(subprj, xml.Element("UserValues"));

               //oldftype: Kabellänge immer l0,0
               prj.CableAc2 = Cable.GetDefault();
               prj.CableAc2.Length = 0;

               //remove all Generators which have 0 Modules; this is for consistency with ocx_v136+ and newer
               RemoveInvalidGenerators(subprj);

               prj.Subprojects.Add(subprj);

               FnAttach(prj);
               return prj;
          }

          private T GetDomainTypeObject<T>()
               where T : IManagedEntity
          {
               ConstructorInfo GetSubprojectConstructor;
               // Uses the public parameterless constructor. A type without one yields no
               // ConstructorInfo, and the Invoke call then fails.
               GetSubprojectConstructor = typeof(T).GetConstructor(new Type[] { });
               T instance = (T)GetSubprojectConstructor.Invoke(new object[] { });
               return instance;
          }

          private void LoadBasicProjectData(
               Project target,
               XElement xml)
          {
               XElement projectSettings = xml.Element("LayoutSettings");
               XElement userValuesXml = xml.Element("UserValues");

               IEnumerable<XElement> lines = projectSettings.Element("Adress").Elements("Text");
               // Each Text child under Adress becomes one line of the customer field, and with no
               // Text children the result is an empty string.
               target.Customer = string.Join("\r\n", lines.Select(x => x.Value));

               target.Comment = projectSettings.Element("Comment").Value;
               target.CellMinimumTemperature = IntegerTools.ParseInvariant(userValuesXml.Element("TemperatureMinimum").Value);
               target.CellMaximumTemperature = IntegerTools.ParseInvariant(userValuesXml.Element("TemperatureMaximum").Value);
               target.CellDesignTemperature = IntegerTools.ParseInvariant(userValuesXml.Element("TemperatureDesign").Value);
               // bool.Parse accepts "True" or "False" in any letter case and throws on anything
               // else, so a malformed flag stops the whole load.
               target.CalculateDcCableLosses = bool.Parse(userValuesXml.Element("DC_relevant").Value);
               target.CalculateAcCableLosses = bool.Parse(userValuesXml.Element("AC_relevant").Value);

               LoadProjectPowerGrid(target, userValuesXml);
               LoadProjectLocation(target, userValuesXml);
          }

          private void LoadProjectPowerGrid(Project target, XElement xml)
          {
               // GridVoltage is optional. When it is absent, PowerGrid is not assigned at all.
               if (xml.Element("GridVoltage") != null)
               {
                    target.PowerGrid = GetDomainTypeObject<PowerGrid>();
                    target.PowerGrid.StringVoltage = DoubleTools.ParseInvariant(xml.Element("GridVoltage").Value);

                    //oldftype: GridFrequency NICHT importieren, da dieser in > 1.4 sowieso aus den Wetterdaten gelesen wird, und in Min 1.4 der Parameter fehlte, er also auch in den EXEs ignoriert wurde
               }
          }

          private void LoadProjectLocation(Project target, XElement xml)
          {
               // LocationID is optional in the same way. Without it, Location is not assigned.
               if (xml.Element("LocationID") != null)
               {
                    target.Location = GetDomainTypeObject<Location>();
                    target.Location.WeatherDataID = IntegerTools.ParseInvariant(xml.Element("LocationID").Value);
               }
          }

          private void LoadAllGenerators(Subproject target, XElement xml)
          {
               // The number of ModuleIDs children sets the generator count. Every other
               // per-generator list is read at the same positions, so each must have at least that
               // many children.
               int generatorCount = xml.Element("ModuleIDs").Elements().Count();
               for (int i = 0; i < generatorCount; i++)
               {
                    Generator generator = GetSingleGenerator(xml, i);
                    target.Generators.Add(generator);
                    generator.Parent = target;
               }
          }

          private Generator GetSingleGenerator(XElement xml, int index)
          {
               Generator generator = GetDomainTypeObject<Generator>();

               // Names are numbered from 1, so index 0 becomes Generator1.
               generator.Name = string.Format("Generator{0}", index + 1);

               generator.PvModule = GetDomainTypeObject<ModuleType>();
               generator.PvModule.ID = IntegerTools.ParseInvariant(GetIndexedValue(xml, "ModuleIDs", index));
               generator.PvModule.Name = GetIndexedValue(xml, "Modules", index);
               generator.PvModule.Manufacturer = GetIndexedValue(xml, "Manufacturers", index).Replace(" *User*", "");

               generator.Inclination = IntegerTools.ParseInvariant(GetIndexedValue(xml, "InclinationAngles", index));
               generator.Azimuth = IntegerTools.ParseInvariant(GetIndexedValue(xml, "AzimuthAngles", index));
               generator.TrackingAzimuth = bool.Parse(GetIndexedValue(xml, "Tracking", index));

               generator.Subgenerators.Add(GetSingleSubgenerator(generator, xml, index));

               //oldftype: da bisher keine Array-Montage
               generator.Installation = SDPvInstallation.ROOF;

               return generator;
          }

          private Subgenerator GetSingleSubgenerator(Generator parent, XElement xml, int index)
          {
               Subgenerator subgenerator = GetDomainTypeObject<Subgenerator>();

               //oldftype: da bisher kein "Teilstrang" möglich war
               subgenerator.ModulesPerString = IntegerTools.ParseInvariant(GetIndexedValue(xml, "ModulesCount", index));
               subgenerator.StringCount = IntegerTools.ParseInvariant(GetIndexedValue(xml, "StringsCount", index));
               // This is a provisional count: 2 strings of 10 modules give 20. LoadSubinstallation
               // later multiplies it by the inverter count.
               parent.ModuleCount = subgenerator.StringCount * subgenerator.ModulesPerString;
               subgenerator.Parent = parent;

               return subgenerator;
          }

          private string GetIndexedValue(XElement xml, string elementName, int index)
          {
               // A missing list makes Element return null, and the chained call then throws. A
               // list with fewer than index + 1 children makes ElementAt throw
               // ArgumentOutOfRangeException.
               return xml.Element(elementName).Elements().ElementAt(index).Value;
          }

          private void LoadSubinstallation(Subproject target, XElement xml)
          {
               Subinstallation subinstallation = GetDomainTypeObject<Subinstallation>();

               subinstallation.Inverter = GetDomainTypeObject<InverterType>();
               subinstallation.Inverter.ID = IntegerTools.ParseInvariant(xml.Element("InverterID").Value);
               // InverterCount is read before the module counts are scaled by it below. With 20
               // modules and 3 inverters, a generator ends at 60. An inverter count of 0 zeroes
               // every generator, and RemoveInvalidGenerators then drops them all.
               subinstallation.InverterCount = IntegerTools.ParseInvariant(xml.Element("InverterCount").Value);

               //single inverter per array: calculate module count once again - old files may not have it, and may have invalid data
               target.Generators.Iter(x => x.ModuleCount = x.ModuleCount * subinstallation.InverterCount);

               subinstallation.CustomPowerFactor = DoubleTools.ParseInvariant(xml.Element("PowerFaktor").Value);
               subinstallation.CableAC1 = GetSubinstallationCableAC(xml);
               
               target.Subinstallations.Add(subinstallation);
               subinstallation.Parent = target;
          }

          private Cable GetSubinstallationCableAC(XElement xml)
          {
               CableCalculationData ccd = new CableCalculationData();

               ccd.CrossSection = DoubleTools.ParseInvariant(xml.Element("AC_CrossSection").Value);
               // Resistivity is optional. Without AC_Resistance it keeps whatever value a new
               // CableCalculationData holds.
               if (xml.Element("AC_Resistance") != null)
               {
                    ccd.Resistivity = DoubleTools.ParseInvariant(xml.Element("AC_Resistance").Value);
               }
               ccd.CompleteCableLength = DoubleTools.ParseInvariant(xml.Element("AC_CableLength").Value);

               // The cross-section and length are passed on as SI values.
               return Cable.CreateFromCalculationData(ccd, Common.UnitsOfMeasure.UnitOfMeasureSystem.SI, CableAvailability.AC);
          }

          private void LoadAllMPPTrackers(Subproject target, XElement userValueXml)
          {
               // Letters follow generator position. The postfix increment passes the current
               // letter before advancing it, so the first tracker gets 'A', the second 'B', and so
               // on.
               char indexCharacter = 'A';

               for (int i = 0; i < target.Generators.Count; i++)
               {
                    MPPTracker mppTracker = GetSingleMppTracker(userValueXml, i, indexCharacter++);

                    // A tracker is created for every generator, but it is linked to the first
                    // subgenerator only when the generator has modules. Because this runs before
                    // RemoveInvalidGenerators, a zero-module generator still leaves an unlinked
                    // tracker in the subinstallation.
                    if (target.Generators[i].ModuleCount > 0)
                    {
                         target.Generators[i].Subgenerators[0].ConnectedMPPTracker = mppTracker;
                         mppTracker.ConnectedSubgenerator = target.Generators[i].Subgenerators[0];
                    }

                    //drin lassen, auch wenn man es theoretisch berechnen könnte
                    target.Subinstallations[0].MPPTrackers.Add(mppTracker);
                    mppTracker.Parent = (Subinstallation)target.Subinstallations[0];
               }
          }

          private MPPTracker GetSingleMppTracker(XElement userValueXml, int index, char indexCharacter)
          {
               MPPTracker mppTracker = GetDomainTypeObject<MPPTracker>();
               mppTracker.Index = index;
               mppTracker.IndexLetter = indexCharacter;

               mppTracker.CableDC = GetMppTrackerCableDC(userValueXml, index);

               string materialName = GetIndexedValue(userValueXml, "DC_Materials", index).ToString();
               // Material is replaced only when a known material's Symbol matches exactly.
               // Otherwise it stays as Cable.CreateFromCalculationData set it.
               if (CableMaterial.Materials.Any(x => x.Symbol == materialName))
               {
                    mppTracker.CableDC.Material = CableMaterial.Materials.First(x => x.Symbol == materialName);
               }

               return mppTracker;
          }

          private Cable GetMppTrackerCableDC(XElement userValueXml, int index)
          {
               CableCalculationData ccd = new CableCalculationData();
               ccd.CrossSection = DoubleTools.ParseInvariant(GetIndexedValue(userValueXml, "DC_CrossSelctions", index));
               // The resistance list is optional as a whole. When it is present, it must hold an
               // entry for this index.
               if (userValueXml.Element("DC_Resistances") != null)
               {
                    ccd.Resistivity = DoubleTools.ParseInvariant(GetIndexedValue(userValueXml, "DC_Resistances", index));
               }
               ccd.CompleteCableLength = DoubleTools.ParseInvariant(GetIndexedValue(userValueXml, "DC_CableLengths", index));

               return Cable.CreateFromCalculationData(ccd, Common.UnitsOfMeasure.UnitOfMeasureSystem.SI, CableAvailability.DC);
          }

          private void RemoveInvalidGenerators(Subproject subproject)
          {
               int i = 0;
               // The index advances only when nothing was removed, because RemoveAt shifts the
               // next generator into slot i. With module counts 0, 0, 5, the first two are removed
               // and the last is kept.
               while (i < subproject.Generators.Count)
               {
                    if (subproject.Generators[i].ModuleCount == 0) subproject.Generators.RemoveAt(i);
                    else i++;
               }
          }
          #endregion

          public void SaveProject(Project project, string path)
          {
               // Always throws, so this class can only read projects and never write them.
               throw new InvalidOperationException("Writing projects in Sunny Design 1.x format is not supported!");
          }
     }
}
