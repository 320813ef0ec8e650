// Does the engine's part for the package, through the engine stand-in in stubs/: loads a DataHub
// asset and a document, enables a DataHubRoot, then sets the connectors named as NAME=VALUE in
// the arguments and prints each element of the document with its figma-id and text.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FigmaToUnityUiToolKit;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.UIElements;

var uxml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "document.uxml"));

// The hub asset, loaded as the engine loads it.
var hub = ScriptableObject.CreateInstance<DataHub>();
foreach (var name in XDocument.Parse(uxml).Descendants().Select(e => (string)e.Attribute("data-connector")).OfType<string>())
{
    hub.AddConnector(new DataConnector_Address(name));
}
hub.OnAfterDeserialize();

var gameObject = new GameObject("UI");
gameObject.SetActive(false);
var root = gameObject.AddComponent<DataHubRoot>();
root.SetDataHub(hub, new VisualTreeAsset(uxml));
gameObject.SetActive(true);

foreach (var arg in args)
{
    var pair = arg.Split('=', 2);
    if (hub.GetDataConnector(pair[0]) is DataConnector_Address connector)
    {
        connector.Value = pair.Length > 1 ? pair[1] : "";
    }
    else
    {
        Console.Error.WriteLine($"The hub holds no connector named '{pair[0]}'.");
    }
}

foreach (var element in root.GetAllElements().OfType<IFigmaElement>())
{
    Console.WriteLine($"{element.GetType().Name}\t{element.FigmaID}\t{(element as TextElement)?.text}");
}
