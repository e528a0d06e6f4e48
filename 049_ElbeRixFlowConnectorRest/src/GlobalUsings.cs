global using System.Runtime.Serialization;
global using System.Xml.Serialization;
global using CategoryAttribute = System.ComponentModel.CategoryAttribute;
global using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;
global using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;
global using PasswordPropertyTextAttribute = System.ComponentModel.PasswordPropertyTextAttribute;
global using ElbeRix.Flow.Connector.Rest.Request;
