<?xml version="1.0" encoding="utf-8"?>
<TextRepositoryDefinition>
  <Languages>
    <Language Name="en-US" Full="true"/>
  </Languages>
  <TextPackages>
    <TextPackage Source="Bootstrap.qml" Priority="0"/>
  </TextPackages>
</TextRepositoryDefinition>
