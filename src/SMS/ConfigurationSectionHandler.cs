/*
 * Builds the SMS channel from its configuration section. It creates the type named in
 * ChannelInterface's type attribute and returns null if that type is not a ChannelInterface.
 * Otherwise it applies the task ID range and then the channel's own settings.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Linq;

namespace Applications.SMS
{
    public class ConfigurationSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            XElement root = XElement.Parse(section.OuterXml);
            ChannelInterface _interface = Extensions.CreateTypeInstance(root.Element("ChannelInterface").Attribute("type").Value) as ChannelInterface;
            if (_interface == null) return null;
            // The base task ID range must be set before Initialization reads the channel-specific
            // element.
            _interface.baseInitialization(int.Parse(root.Element("TaskIDMinNumber").Attribute("value").Value), int.Parse(root.Element("TaskIDMaxNumber").Attribute("value").Value));
            _interface.Initialization(root.Element("ChannelInterface"));
            return _interface;
        }
    }
}
