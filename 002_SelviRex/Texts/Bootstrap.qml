<?xml version="1.0" encoding="utf-8"?>
<TextPackage BaseNamespace="Elravo.Bootstrap">
  <Category Name="Bootstrap">
    <TextDefinition Key="LoadingTexts"><Text Lang="en-US">Loading texts</Text></TextDefinition>
    <TextDefinition Key="CheckingDependencies"><Text Lang="en-US">Checking dependencies</Text></TextDefinition>
    <TextDefinition Key="Starting"><Text Lang="en-US">Starting</Text></TextDefinition>
    <TextDefinition Key="DependencyCheckFailed"><Text Lang="en-US">The application cannot start: its dependency check failed.</Text></TextDefinition>
    <TextDefinition Key="CyclicDependency"><Text Lang="en-US">The packages of the application manifest depend on each other in a cycle.</Text></TextDefinition>
    <TextDefinition Key="PackageDependencyMissing"><Text Lang="en-US">Package '{0}' depends on package '{1}', which is missing or loads later.</Text></TextDefinition>
    <TextDefinition Key="SystemDependencyMissing"><Text Lang="en-US">The system requirements of package '{0}' are not met.</Text></TextDefinition>
    <TextDefinition Key="DllMissing"><Text Lang="en-US">Required native module '{0}' could not be loaded.</Text></TextDefinition>
    <TextDefinition Key="AssemblyMissing"><Text Lang="en-US">Required assembly '{0}' could not be loaded.</Text></TextDefinition>
    <TextDefinition Key="CrashWithInfo"><Text Lang="en-US">We are sorry but {0} has just crashed.
A ZIP package with the logs and the state at the time of the crash has been stored as
{1}

Please mail this file to support@vendor.example</Text></TextDefinition>
    <TextDefinition Key="CrashWithoutInfo"><Text Lang="en-US">We are sorry but {0} has just crashed.
This crash was so severe that it was not possible to create a crash info file.</Text></TextDefinition>
  </Category>
</TextPackage>
