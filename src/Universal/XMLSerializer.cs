/*
 * Writes an object graph to XML and reads it back through reflection, honouring the XmlRoot,
 * XmlElement, XmlArray, XmlArrayItem, XmlAttribute, XmlText and XmlIgnore attributes from
 * System.Xml.Serialization. The public Serialize overloads open an XmlWriter, start the document
 * and hand off to SerializeObject, which recurses through the graph: scalars become text, lists
 * become one element per item, and objects become attributes followed by child elements. The
 * DeSerialize overloads check the root element name and pass a subtree reader to
 * DeSerializeObject. That method creates the instance, maps attributes and child elements onto
 * public fields and read-write properties, and converts text through GetCorrectValue. The text
 * formats are paired between the two directions; for example, chars travel as their numeric code
 * and floating-point numbers use NumberFormatInfo defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

namespace Universal
{
    /// <summary>
    /// The class-and-new() constraint guarantees a public parameterless constructor, which
    /// DeSerializeObject relies on when it creates the root through GetConstructor with no
    /// arguments.
    /// </summary>
    public static class XMLSerializer<GenericType>
        where GenericType : class,new()
    {

        /// <summary>
        /// Writes aObject as an indented XML document to aWriter and closes the XmlWriter when
        /// done.
        /// </summary>
        public static void Serialize(GenericType aObject, TextWriter aWriter)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.Indent = true;

            XmlWriter writer = null;

            writer = XmlWriter.Create(aWriter, settings);

            writer.WriteStartDocument();
            XMLSerializer<GenericType>.SerializeObject(writer, aObject, true);
            // SerializeObject opens the root start tag but never ends it, so WriteEndDocument
            // closes it by ending every element still open.
            writer.WriteEndDocument();

            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Produces the same document as the TextWriter overload, but the XmlWriter is only flushed
        /// and not closed, so aStream stays open for the caller after the document.
        /// </summary>
        public static void Serialize(GenericType aObject, Stream aStream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.Indent = true;

            XmlWriter writer = null;

            writer = XmlWriter.Create(aStream, settings);

            writer.WriteStartDocument();
            XMLSerializer<GenericType>.SerializeObject(writer, aObject, true);
            writer.WriteEndDocument();

            writer.Flush();
        }

        /// <summary>
        /// Used for the root and for list items, so no array label is given and list elements are
        /// named from their item type.
        /// </summary>
        static void SerializeObject(XmlWriter aWriter, object aObject, bool aIsRoot)
        {
            SerializeObject(aWriter, aObject, aIsRoot, null);
        }

        /// <summary>
        /// Writes the content of aObject at the writer's current position. For anything but the
        /// root, the caller has already opened the enclosing element, so this method only adds
        /// attributes, text or child elements. aArrayLabel names the per-item elements when aObject
        /// is a list.
        /// </summary>
        static void SerializeObject(XmlWriter aWriter, object aObject, bool aIsRoot, string aArrayLabel)
        {
            Type t = aObject.GetType();

            string Label = t.Name;

            // Scalars become the enclosing element's text and end the call here; each format has
            // to match what GetCorrectValue parses back.
            switch (t.Name)
            {
                case "Double":
                    // A fresh NumberFormatInfo carries invariant defaults, so 2.5 is written as
                    // "2.5" whatever the thread culture, and GetCorrectValue parses with the same
                    // settings.
                    aWriter.WriteString(((double)aObject).ToString(new NumberFormatInfo()));
                    return;
                case "Single":
                    aWriter.WriteString(((float)aObject).ToString(new NumberFormatInfo()));
                    return;
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                    aWriter.WriteString(aObject.ToString());
                    return;
                case "String":

                    // An empty string writes no text, so its element is closed as an empty element
                    // such as <Name />, which DeSerializeObject turns back into "".
                    if (((string)aObject).Equals(""))
                        return;

                    aWriter.WriteString(aObject.ToString());
                    return;

                case "Char":
                    // A char is stored as its UTF-16 code; for example, 'A' is written as "65",
                    // and GetCorrectValue restores it through short.Parse and a cast.
                    aWriter.WriteString(((short)((char)aObject)).ToString());
                    return;
                case "Boolean":
                    // Lowercasing turns "True" and "False" into the XML Schema forms "true" and
                    // "false".
                    aWriter.WriteString(aObject.ToString().ToLower());
                    return;
                case "DateTime":
                    // The "s" format is the sortable yyyy-MM-ddTHH:mm:ss pattern, with no fraction
                    // and no time zone.
                    aWriter.WriteString(((DateTime)aObject).ToString("s"));
                    return;
            }
            // Enums are written by member name, which Enum.Parse in GetCorrectValue reads back.
            if (aObject is Enum)
            {
                aWriter.WriteString(aObject.ToString());
                return;
            }
            // A list writes no element of its own here; each item gets one element, and an empty
            // list writes nothing, leaving its enclosing element empty.
            if (aObject is IList)
            {

                foreach (Object Item in aObject as IList)
                {
                    // The label is taken from the first item and then kept for every later item,
                    // whatever its type. Int32 and String are renamed to "int" and "string", so a
                    // List<int> without an XmlArrayItem name gives <int> elements.
                    if (aArrayLabel == null)
                    {
                        aArrayLabel = Item.GetType().Name;
                        if (aArrayLabel.Equals("Int32"))
                            aArrayLabel = "int";
                        if (aArrayLabel.Equals("String"))
                            aArrayLabel = "string";

                    }

                    aWriter.WriteStartElement(aArrayLabel);

                    // Items are written without root handling and without an item label, so lists
                    // nested inside items fall back to type names.
                    SerializeObject(aWriter, Item, false);

                    aWriter.WriteEndElement();
                }

                return;
            }

            // Only the root writes its own start tag, named by XmlRootAttribute.ElementName when
            // present and otherwise by the type name; this is the same rule DeSerialize checks.
            if (aIsRoot)
            {
                Label = t.Name;
                foreach (Object o in t.GetCustomAttributes(false))
                {
                    if (o is XmlRootAttribute)
                    {
                        Label = (o as XmlRootAttribute).ElementName;
                    }
                }
                aWriter.WriteStartElement(Label);

                // These declare the xsi and xsd prefixes on the root element; nothing else in this
                // writer uses them.
                aWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                aWriter.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            }

            // Both member arrays are used twice: first for attributes, then for child elements.
            // The order matters because XmlWriter accepts attributes only before any content of
            // the open element.
            MemberInfo[] fields = t.FindMembers(MemberTypes.Field, BindingFlags.Public | BindingFlags.Instance, null, null);
            MemberInfo[] properties = t.FindMembers(MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance, null, null);

            foreach (MemberInfo m in fields)
            {
                foreach (Object a in m.GetCustomAttributes(false))
                {
                    if (a is XmlAttributeAttribute)
                    {
                        // Attributes are named after the member itself rather than
                        // XmlAttributeAttribute.AttributeName, and null values are omitted;
                        // numbers use NumberFormatInfo defaults, so 0.5 is written as "0.5".
                        Object OVal = t.InvokeMember(m.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField, null, aObject, new object[0]);

                        if (OVal != null)
                        {
                            aWriter.WriteAttributeString(m.Name, Convert.ToString(OVal, new NumberFormatInfo()));
                        }



                    }
                }
            }

            // Same attribute pass for public properties, read through InvokeMember with
            // GetProperty; unlike the element pass below, this pass has no getter-and-setter
            // filter.
            foreach (MemberInfo m in properties)
            {
                foreach (Object a in m.GetCustomAttributes(false))
                {
                    if (a is XmlAttributeAttribute)
                    {
                        Object OVal = t.InvokeMember(m.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, aObject, new object[0]);

                        if (OVal != null)
                        {
                            aWriter.WriteAttributeString(m.Name, Convert.ToString(OVal, new NumberFormatInfo()));
                        }



                    }
                }
            }

            // schování do elementu
            foreach (MemberInfo m in fields)
            {
                FieldInfo fi = m as FieldInfo;
                bool ignore = false, isText = false;
                string FieldLabel = fi.Name;
                string ArrayItemLabel = null;

                // A non-empty XmlElement or XmlArray name replaces the member name, and
                // XmlArrayItem names the list items. XmlIgnore and XmlAttribute exclude the
                // member, the latter because it was already written as an attribute.
                foreach (Object o in fi.GetCustomAttributes(false))
                {
                    if (o is XmlIgnoreAttribute)
                        ignore = true;
                    if (o is XmlElementAttribute && !string.IsNullOrEmpty((o as XmlElementAttribute).ElementName))
                    {
                        FieldLabel = (o as XmlElementAttribute).ElementName;
                    }
                    if (o is XmlArrayAttribute && !string.IsNullOrEmpty((o as XmlArrayAttribute).ElementName))
                    {
                        FieldLabel = (o as XmlArrayAttribute).ElementName;
                    }
                    if (o is XmlArrayItemAttribute)
                    {
                        ArrayItemLabel = (o as XmlArrayItemAttribute).ElementName;
                    }
                    if (o is XmlAttributeAttribute)
                        ignore = true;
                    // XmlText writes the value straight into the enclosing element with no
                    // wrapper; for example, a text field holding "x" on an item gives
                    // <Item>x</Item>.
                    if (o is XmlTextAttribute)
                        isText = true;
                }
                if (!ignore)
                {
                    Object value = fi.GetValue(aObject);

                    // Null members produce no element, so on reading they keep whatever the
                    // constructor assigned.
                    if (value != null)
                    {
                        if (!isText)
                            aWriter.WriteStartElement(FieldLabel);
                        SerializeObject(aWriter, value, false, ArrayItemLabel);

                        if (!isText)
                            aWriter.WriteEndElement();
                    }
                }
            }

            foreach (MemberInfo m in properties)
            {
                PropertyInfo fi = m as PropertyInfo;

                // Properties need both a getter and a setter, the same filter DeSerializeObject
                // applies, so every property written as an element can be set when read back.
                if ((!fi.CanRead) || (!fi.CanWrite))
                    continue;

                bool ignore = false, isText = false;
                string FieldLabel = fi.Name;
                string ArrayItemLabel = null;

                foreach (Object o in fi.GetCustomAttributes(false))
                {
                    if (o is XmlIgnoreAttribute)
                        ignore = true;
                    if (o is XmlElementAttribute && !string.IsNullOrEmpty((o as XmlElementAttribute).ElementName))
                    {
                        FieldLabel = (o as XmlElementAttribute).ElementName;
                    }
                    if (o is XmlArrayAttribute && !string.IsNullOrEmpty((o as XmlArrayAttribute).ElementName))
                    {
                        FieldLabel = (o as XmlArrayAttribute).ElementName;
                    }
                    if (o is XmlArrayItemAttribute)
                    {
                        ArrayItemLabel = (o as XmlArrayItemAttribute).ElementName;
                    }
                    if (o is XmlAttributeAttribute)
                        ignore = true;
                    if (o is XmlTextAttribute)
                        isText = true;
                }
                if (!ignore)
                {
                    Object value = fi.GetValue(aObject, null);

                    if (value != null)
                    {
                        if (!isText)
                            aWriter.WriteStartElement(FieldLabel);
                        // No item label is passed for properties, so the items of a list property
                        // are named from their item type.
                        SerializeObject(aWriter, value, false);

                        if (!isText)
                            aWriter.WriteEndElement();
                    }
                }
            }

            // A type with no public instance fields or properties that did not match a scalar,
            // enum or list above is written as its lowercase ToString text. It is also reported
            // through Log and a message box naming the type.
            if ((properties.Length == 0) && (fields.Length == 0))
            {
                aWriter.WriteString(aObject.ToString().ToLower());

                Log.Error("Nutno doplnit korektne typ " + t.Name);
                System.Windows.Forms.MessageBox.Show("Nutno doplnit korektne typ " + t.Name);
            }
        }

        /// <summary>
        /// Reads a document from aStream into a new GenericType; the XmlReader is not closed here,
        /// so aStream remains open for the caller.
        /// </summary>
        public static GenericType DeSerialize(Stream aStream)
        {
            XmlReader reader = null;

            reader = XmlReader.Create(aStream);

            // MoveToContent skips the XML declaration, whitespace and comments, so reader.Name is
            // the root element's name.
            reader.MoveToContent();


            Type t = typeof(GenericType);

            string RootName = t.Name;

            foreach (Object o in t.GetCustomAttributes(false))
            {
                if (o is XmlRootAttribute)
                {
                    RootName = (o as XmlRootAttribute).ElementName;
                }
            }

            // The expected name is resolved exactly as Serialize chooses it; a mismatch throws
            // before any object is built.
            if (!reader.Name.Equals(RootName))
                throw new Exception("Root element se neshoduje s očekávaným");


            // ReadSubtree gives DeSerializeObject a reader confined to the root element, whose EOF
            // marks the end of the content it needs.
            object output = XMLSerializer<GenericType>.DeSerializeObject(reader.ReadSubtree(), typeof(GenericType));
            GenericType o1 = (GenericType)output;

            return o1;
        }

        /// <summary>
        /// Works like the Stream overload but closes the XmlReader at the end; with the
        /// XmlReader.Create defaults this does not close aReader itself.
        /// </summary>
        public static GenericType DeSerialize(TextReader aReader)
        {
            XmlReader reader = null;

            reader = XmlReader.Create(aReader);

            reader.MoveToContent();


            Type t = typeof(GenericType);

            string RootName = t.Name;

            foreach (Object o in t.GetCustomAttributes(false))
            {
                if (o is XmlRootAttribute)
                {
                    RootName = (o as XmlRootAttribute).ElementName;
                }
            }

            if (!reader.Name.Equals(RootName))
                throw new Exception("Root element se neshoduje s očekávaným");


            object output = XMLSerializer<GenericType>.DeSerializeObject(reader.ReadSubtree(), typeof(GenericType));
            GenericType o1 = (GenericType)output;

            reader.Close();
            return o1;




        }



        /// <summary>
        /// Builds an instance of aType from a subtree reader positioned before its element. For an
        /// empty element it returns null for a scalar, "" for string, an empty list for lists and
        /// for an object the object with its attributes.
        /// </summary>
        static object DeSerializeObject(XmlReader reader, Type aType)
        {
            object output = null;

            bool Complex = true;

            int i = 0;

            // Types listed here are scalars converted from text by GetCorrectValue. DateTime is
            // absent, so it takes the complex route; having no public field and no property with a
            // setter, only its text reaches GetCorrectValue at the end.
            switch (aType.Name)
            {
                case "Double":
                case "Single":
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                case "String":
                case "Char":
                case "Boolean":
                    Complex = false;
                    break;
            }
            if (aType.IsEnum)
            {
                Complex = false;
            }

            if (Complex)
            {
                // Structs are created through InvokeMember with CreateInstance rather than through
                // a looked-up constructor.
                if ((aType.IsValueType) && (!aType.IsPrimitive) && (!aType.IsEnum))
                {
                    output = aType.InvokeMember(".ctor", BindingFlags.Public | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, new object[0]);

                }
                else
                {
                    // Reference types need a public parameterless constructor; without one
                    // GetConstructor returns null and the Invoke call fails.
                    output = aType.GetConstructor(new Type[0]).Invoke(new object[0]);

                    // A list is created empty here and filled item by item in the loop below, so
                    // it skips the member mapping meant for objects.
                    if (output is IList)
                        Complex = false;

                }
            }

            // Maps element and attribute names to members, using the same naming rules as
            // SerializeObject. XmlAttribute members are not excluded, so attributes match them by
            // member name, which is how SerializeObject writes them. Dictionary.Add throws if two
            // members resolve to the same name.
            Dictionary<string, MemberInfo> properties = new Dictionary<string, MemberInfo>();
            MemberInfo mContent = null;
            if (Complex)
            {
                MemberInfo[] fields = aType.FindMembers(MemberTypes.Field, BindingFlags.Public | BindingFlags.Instance, null, null);
                foreach (MemberInfo m in fields)
                {
                    FieldInfo fi = m as FieldInfo;

                    bool ignore = false;
                    string FieldLabel = fi.Name;

                    foreach (Object o in fi.GetCustomAttributes(false))
                    {
                        if (o is XmlIgnoreAttribute)
                            ignore = true;
                        if (o is XmlElementAttribute && !string.IsNullOrEmpty((o as XmlElementAttribute).ElementName))
                        {
                            FieldLabel = (o as XmlElementAttribute).ElementName;
                        }
                        if (o is XmlArrayAttribute && !string.IsNullOrEmpty((o as XmlArrayAttribute).ElementName))
                        {
                            FieldLabel = (o as XmlArrayAttribute).ElementName;
                        }
                        if (o is XmlArrayItemAttribute)
                        {
                            string ArrayItemLabel = (o as XmlArrayItemAttribute).ElementName;

                        }
                        if (o is XmlTextAttribute)
                        {
                            // The XmlText member receives the element's text nodes in the loop
                            // below; it is still entered in the dictionary under its own name too.
                            mContent = m;
                        }
                    }

                    if (!ignore)
                        properties.Add(FieldLabel, m);


                }
            }

            if (Complex)
            {
                MemberInfo[] propertyMembers = aType.FindMembers(MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance, null, null);
                foreach (MemberInfo m in propertyMembers)
                {
                    PropertyInfo pi = m as PropertyInfo;

                    // Same getter-and-setter filter that SerializeObject uses for elements.
                    if ((!pi.CanRead) || (!pi.CanWrite))
                        continue;

                    bool ignore = false;
                    string FieldLabel = pi.Name;

                    foreach (Object o in pi.GetCustomAttributes(false))
                    {
                        if (o is XmlIgnoreAttribute)
                            ignore = true;
                        if (o is XmlElementAttribute && !string.IsNullOrEmpty((o as XmlElementAttribute).ElementName))
                        {
                            FieldLabel = (o as XmlElementAttribute).ElementName;
                        }
                        if (o is XmlArrayAttribute && !string.IsNullOrEmpty((o as XmlArrayAttribute).ElementName))
                        {
                            FieldLabel = (o as XmlArrayAttribute).ElementName;
                        }
                        if (o is XmlArrayItemAttribute)
                        {
                            string ArrayItemLabel = (o as XmlArrayItemAttribute).ElementName;

                        }
                        if (o is XmlTextAttribute)
                        {
                            mContent = m;
                        }
                    }

                    if (!ignore)
                        properties.Add(FieldLabel, m);


                }
            }
            // The subtree reader starts before its element, so the first Read lands on the
            // element's start tag, where its attributes can be read.
            reader.Read();
            reader.MoveToContent();
            string HeadName = reader.Name;
            // Each attribute whose name matches a member is converted from its string and stored.
            // Attributes that match nothing, such as the xmlns declarations written on the root,
            // are ignored.
            for (i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                if (properties.ContainsKey(reader.Name))
                {
                    MemberInfo m = properties[reader.Name];

                    if (m is FieldInfo)
                    {
                        Object o2 = GetCorrectValue((m as FieldInfo).FieldType, reader.Value);
                        (m as FieldInfo).SetValue(output, o2);
                    }
                    else
                    {
                        Object o2 = GetCorrectValue((m as PropertyInfo).PropertyType, reader.Value);
                        (m as PropertyInfo).SetValue(output, o2, null);
                    }
                }
            }
            // Returns from the last attribute to the element node, so that IsEmptyElement
            // describes the element.
            reader.MoveToElement();
            // An empty element has no children and no closing tag, so the method returns before
            // the loop that expects an EndElement.
            if (reader.IsEmptyElement)
            {
                if (aType.Equals(typeof(string)))
                    return "";
                return output;

            }



            // Moves onto the first child node; MoveToContent skips whitespace and comments, so the
            // loop sees only elements, text and the closing tag.
            reader.Read();
            reader.MoveToContent();

            bool EndF = false;

            while (true)
            {
                // Only this element's own closing tag is seen here, because each child is consumed
                // by its own subtree reader first; the loop then runs until the subtree reader
                // reports EOF right after it.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    EndF = true;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {

                    //uzel
                    if (output is IList)
                    {
                        // List items are read whatever their element name, using the list's first
                        // generic argument as the item type, which requires a generic list such as
                        // List<T>.
                        Object o2 = DeSerializeObject(reader.ReadSubtree(), aType.GetGenericArguments()[0]);

                        (output as IList).Add(o2);
                    }
                    else if (properties.ContainsKey(reader.Name))
                    {
                        // A child element is matched by name to a member and read recursively with
                        // that member's type; for example, <Count>3</Count> for an int field Count
                        // yields 3 through the text branch of the nested call.
                        MemberInfo m = properties[reader.Name];

                        if (m is FieldInfo)
                        {
                            Object o2 = DeSerializeObject(reader.ReadSubtree(), (m as FieldInfo).FieldType);
                            (m as FieldInfo).SetValue(output, o2);
                        }
                        else
                        {
                            Object o2 = DeSerializeObject(reader.ReadSubtree(), (m as PropertyInfo).PropertyType);
                            (m as PropertyInfo).SetValue(output, o2, null);
                        }

                    }
                    else
                        // Like a member's subtree, this leaves the reader on the unknown element's end.
                        reader.ReadSubtree().Close();



                }
                // Text fills the XmlText member when there is one and otherwise becomes the whole
                // result, which is how scalar elements get their value.
                if (reader.NodeType == XmlNodeType.Text)
                {
                    if (mContent != null)
                    {
                        if (mContent is FieldInfo)
                        {
                            Object o2 = GetCorrectValue((mContent as FieldInfo).FieldType, reader.Value);
                            (mContent as FieldInfo).SetValue(output, o2);
                        }
                        else
                        {
                            Object o2 = GetCorrectValue((mContent as PropertyInfo).PropertyType, reader.Value);
                            (mContent as PropertyInfo).SetValue(output, o2, null);
                        }
                    }
                    else
                    {
                        // For a scalar, this replaces the null output with the converted text,
                        // e.g. "true" for a bool becomes true.
                        output = GetCorrectValue(aType, reader.Value);
                    }

                }


                // MoveToContent also skips whitespace between children; after this element's
                // closing tag the subtree reader has nothing left and reports EOF.
                reader.Read();
                reader.MoveToContent();
                if (reader.EOF)
                    break;

            }
            // Reaching EOF without having seen the closing tag means the input ended inside this
            // element, so an exception is thrown.
            if (!EndF)
                throw new Exception("Nebyl nalezen koncovy element");

            return output;



        }

        /// <summary>
        /// Converts attribute and text strings to aType, mirroring the formats SerializeObject
        /// writes; types it does not handle yield null.
        /// </summary>
        static object GetCorrectValue(Type aType, string aValue)
        {
            object output = null;
            switch (aType.Name)
            {
                case "Double":
                    // Parsed with NumberFormatInfo defaults, so "2.5" reads as 2.5 regardless of
                    // thread culture, matching the writer.
                    output = double.Parse(aValue, new NumberFormatInfo());
                    break;
                case "Single":
                    output = float.Parse(aValue, new NumberFormatInfo());
                    break;
                case "Byte":
                    // Integer types use default culture parsing; a value out of range, such as
                    // "300" for a byte, makes Parse throw, and DeSerializeObject lets that
                    // exception through.
                    output = byte.Parse(aValue);
                    break;
                case "Int16":
                    output = short.Parse(aValue);
                    break;
                case "Int32":
                    output = int.Parse(aValue);
                    break;
                case "Int64":
                    output = long.Parse(aValue);
                    break;
                case "UInt16":
                    output = ushort.Parse(aValue);
                    break;
                case "UInt32":
                    output = uint.Parse(aValue);
                    break;
                case "UInt64":
                    output = ulong.Parse(aValue);
                    break;
                case "String":
                    output = aValue;
                    break;
                case "Char":
                    // Reverses the numeric char encoding, so "65" becomes 'A'.
                    output = (char)short.Parse(aValue);
                    break;
                case "Boolean":
                    // bool.Parse ignores case, so both "true" and "True" are accepted.
                    output = bool.Parse(aValue);
                    break;
                case "DateTime":
                    // Parses with the current culture, which accepts the sortable "s" form that
                    // SerializeObject writes.
                    output = DateTime.Parse(aValue);
                    break;
                default:
                    if (aType.IsEnum)
                    {
                        try
                        {
                            // Enum values are read by member name; a name Enum.Parse rejects is
                            // logged and the result stays null.
                            output = Enum.Parse(aType, aValue);
                        }
                        catch (Exception e)
                        {
                            Log.Error(e);
                        }
                    }
                    else
                    {
                        // Any other type is reported in the log and in a message box, and null is
                        // returned.
                        Log.Error("Pozadovan neznamy typ Elementu: " + aType.FullName);
                        System.Windows.Forms.MessageBox.Show("Pozadovan neznamy typ Elementu: " + aType.FullName);
                    }
                    break;
            }
            return output;
        }


    }

}
