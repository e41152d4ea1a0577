/*
 * Write recurses through WriteElement, writing one element per value, named after its field or
 * "item". Read and InitializeFromXML parse the bytes with XmlDocument and rebuild values through
 * ReadValue and ReadFields. Only public instance fields are stored, not properties.
 * InitializeFromXML fills the existing object and does not check the root element's name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

// The game's XML serializer: public fields, nested storables and arrays of them.
public static class StorableXML
{
    public static byte[] ToXML(this IStorable data)
    {
        return Write(data, data.GetType());
    }

    public static void InitializeFromXML(this IStorable data, byte[] xml)
    {
        ReadFields(Load(xml), data);
    }

    public static byte[] Write(object data, Type declared)
    {
        var stream = new MemoryStream();
        // The output is UTF-8 without a BOM. Disposing the writer flushes it before ToArray copies
        // the bytes.
        using(var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true })) {
            WriteElement(writer, data.GetType().Name, data, declared);
        }
        return stream.ToArray();
    }

    public static object Read(byte[] xml, Type declared)
    {
        return ReadValue(Load(xml), declared);
    }

    private static void WriteElement(XmlWriter writer, string name, object value, Type declared)
    {
        writer.WriteStartElement(name);
        if(value == null) {
            writer.WriteAttributeString("null", "true");
        } else {
            Type type = value.GetType();
            // A type attribute is written only when the runtime type differs from the declared
            // one, so subclasses can be rebuilt. ToXML passes the object's own type, so its root
            // element has no attribute.
            if(type != declared) writer.WriteAttributeString("type", type.FullName + ", " + type.Assembly.GetName().Name);
            if(value is byte[]) {
                writer.WriteString(Convert.ToBase64String((byte[])value));
            } else if(value is string || type.IsPrimitive || type.IsEnum) {
                // The invariant culture writes 1.5 as "1.5" whatever the device locale is. Enums
                // are written by name.
                writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
            } else if(value is Array) {
                // Each item is declared as the array's element type, so only items of a subtype
                // carry a type attribute.
                foreach(object item in (Array)value) WriteElement(writer, "item", item, type.GetElementType());
            } else {
                foreach(FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) WriteElement(writer, field.Name, field.GetValue(value), field.FieldType);
            }
        }
        writer.WriteEndElement();
    }

    private static XmlElement Load(byte[] xml)
    {
        // Whitespace is kept so that string values made of spaces read back unchanged.
        var doc = new XmlDocument { PreserveWhitespace = true };
        doc.Load(new MemoryStream(xml));
        return doc.DocumentElement;
    }

    private static object ReadValue(XmlElement element, Type declared)
    {
        if(element.GetAttribute("null") == "true") return null;
        string typeName = element.GetAttribute("type");
        // An unknown type name throws. A type that is not assignable to the declared type is
        // rejected before any value is built.
        Type type = typeName.Length > 0 ? Type.GetType(typeName, true) : declared;
        if(!declared.IsAssignableFrom(type)) throw new XmlException(typeName + " is not a " + declared);
        if(type == typeof(byte[])) return Convert.FromBase64String(element.InnerText);
        if(type == typeof(string)) return element.InnerText;
        if(type.IsEnum) return Enum.Parse(type, element.InnerText);
        if(type.IsPrimitive) return Convert.ChangeType(element.InnerText, type, CultureInfo.InvariantCulture);
        if(type.IsArray) {
            // Only direct child elements named item are read, in document order.
            XmlNodeList items = element.SelectNodes("item");
            Array array = Array.CreateInstance(type.GetElementType(), items.Count);
            for(int i = 0; i < items.Count; i++) array.SetValue(ReadValue((XmlElement)items[i], type.GetElementType()), i);
            return array;
        }
        // nonPublic allows a private parameterless constructor, but the type must have one.
        return ReadFields(element, System.Activator.CreateInstance(type, true));
    }

    private static object ReadFields(XmlElement element, object data)
    {
        foreach(FieldInfo field in data.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            // A field with no matching element keeps its current value, and unknown elements are
            // ignored.
            XmlElement child = element[field.Name];
            if(child != null) field.SetValue(data, ReadValue(child, field.FieldType));
        }
        return data;
    }
}
