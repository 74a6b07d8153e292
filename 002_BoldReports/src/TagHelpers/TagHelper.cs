/*
 * Razor tag helpers that turn a tree of nested bold-/b- tags into one jQuery plugin call for a
 * reporting control. The outer tag, which has an id and the bold- prefix, goes through
 * RenderControl. It stores its id, itself and its tag name in context.Items, then awaits its child
 * content. Each nested tag's Process calls GetChildContent and returns a JSON fragment such as
 * ",key:{...}" as its own content. The root splices those fragments into its own serialized
 * properties and hands the script to the control's RenderElement. Template tags pass their objects
 * upward through HttpContext.Items under "Bold"+controlID+"__..." keys, so children must finish
 * before their parents read them.
 */
using System;
using BoldReports.Shared.Serializer;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using BoldReports.Shared.Serializer.Introspection;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Net;
using System.Reflection;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace BoldReports.TagHelpers
{

    /// <summary>
    /// Base for tag helpers that share the create, destroy and cssClass options; each maps to the
    /// JSON key named in its JsonProperty attribute.
    /// </summary>
    [Serializable]
    public class PropertiesBase : ReportsTagHelper
    {
        /// <summary>
        /// Null by default, matching the DefaultValue attribute below.
        /// </summary>
        string create = null;
        [JsonProperty("create")]
        [DefaultValue(null)]
        public string Create
        {
            get
            {
                return this.create;
            }
            set
            {
                this.create = value;
            }
        }


        string destroy = null;
        [JsonProperty("destroy")]
        [DefaultValue(null)]
        public string Destroy
        {
            get
            {
                return this.destroy;
            }
            set
            {
                this.destroy = value;
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, matching DefaultValue("").
        /// </summary>
        string cssClass = string.Empty;
        [JsonProperty("cssClass")]
        [DefaultValue("")]
        public string CssClass
        {
            get
            {
                return this.cssClass;
            }
            set
            {
                this.cssClass = value;
            }
        }
    }

    /// <summary>
    /// Carries a tag name for a property. CompileCollectionProperties drops the first two
    /// characters and camel-cases the rest to match a child tag, e.g. "b-pane-items" becomes
    /// "pane-items" and then "paneItems".
    /// </summary>
    public class TagNameAttribute : Attribute
    {
        public TagNameAttribute(string argName)
        {
            this.TagName = argName;
        }

        public string TagName { get; set; }
    }

    /// <summary>
    /// Has no properties of its own, so GetChildContent treats it as a wrapper. Its tag name
    /// becomes "contentTemplate", which sends its inner markup to GetContentTemplate.
    /// </summary>
    [HtmlTargetElement("b-content-template")]
    public class ContentTemplate : ReportsTagHelper
    {
    }

    /// <summary>
    /// Renders the output of ReportingControls.ScriptManager in place of the bold-script-manager
    /// tag.
    /// </summary>
    [HtmlTargetElement("bold-script-manager")]
    public class TagHelperScriptManager : TagHelper
    {
        [HtmlAttributeNotBound]
        [ViewContext]
        public ViewContext ViewContext { get; set; }
       
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            ReportingControls Control = new ReportingControls(TextWriter.Null, ViewContext.HttpContext);
            // An empty tag name drops the wrapping element, so only the generated HTML is emitted.
            output.TagName = "";
            output.Content.SetHtmlContent(Control.ScriptManager());
        }
    }

    /// <summary>
    /// Base for every control and child tag. Process chooses between rendering a whole control and
    /// producing a JSON fragment for an enclosing tag.
    /// </summary>
    public class ReportsTagHelper : TagHelper
    {
        [HtmlAttributeNotBound]
        [JsonIgnore]
        [ViewContext]
        public ViewContext ViewContext { get; set; }
        /// <summary>
        /// Serializes this helper's bound properties; ViewContext is excluded by JsonIgnore.
        /// </summary>
        SerializeObject convert = new SerializeObject();
        /// <summary>
        /// Control instance created by GetControlInstance from the type that GetControlDetails
        /// reports.
        /// </summary>
        object control = null;
        /// <summary>
        /// Set from the root tag's id attribute in RenderControl.
        /// </summary>
        protected string ControlID = null;
        /// <summary>
        /// Registers the script in the dictionary returned by GetJsonPair under tagName+controlID,
        /// then renders the markup through the control. Dictionary.Add throws if that key is
        /// already in the dictionary.
        /// </summary>
        private string CreateElementsAndScripts(object Cntrl, string tagName, string controlID, string scripts)
        {
            ReportingControls Control = new ReportingControls(TextWriter.Null, ViewContext.HttpContext);
            Dictionary<string, string> eClasses =Control.GetJsonPair();

            eClasses.Add(tagName + controlID, scripts.ToString());
            MethodInfo Method = Cntrl.GetType().GetMethod("RenderElement", BindingFlags.NonPublic | BindingFlags.Instance);
            // The control type must expose a property whose type name equals this helper's type
            // name. The helper is assigned to it so RenderElement can read the tag's options; if
            // no such property exists, FirstOrDefault yields null and this line throws.
            Cntrl.GetType().GetProperties().Where(ds => ds.PropertyType.Name == this.GetType().Name).FirstOrDefault().SetValue(Cntrl, this);
           
            return Method.Invoke(Cntrl, new object[] { controlID }).ToString();
        }

        /// <summary>
        /// Runs on the root after its children have been processed. It moves the collected template
        /// list and content template from HttpContext.Items onto this helper, removing each key so
        /// a later control with the same id starts clean.
        /// </summary>
        private void SetContentTemplate(Type templateType, string controlID)
        {
            if (ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__Templates"))
            {
                // Targets the first List<T> property whose T has the same name as the control's
                // template type.
                this.GetType().GetProperties().Where(props => props.PropertyType.Name == "List`1" && props.PropertyType.GetGenericArguments()[0].Name == templateType.Name).FirstOrDefault().SetValue(this, ViewContext.HttpContext.Items["Bold" + controlID + "__Templates"]);
                ViewContext.HttpContext.Items.Remove("Bold" + controlID + "__Templates");
            }
 
            if (ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__ContentTemplate"))
            {
                // Targets the first MvcTemplate<> property.
                this.GetType().GetProperties().Where(ds => ds.PropertyType.Name == "MvcTemplate`1").FirstOrDefault().SetValue(this, ViewContext.HttpContext.Items["Bold" + controlID + "__ContentTemplate"]);
                ViewContext.HttpContext.Items.Remove("Bold" + controlID + "__ContentTemplate");
            }
        }

        /// <summary>
        /// Stores template markup and template objects in HttpContext.Items and always returns
        /// null. The caller therefore suppresses the tag's output instead of emitting a fragment.
        /// </summary>
        private string GetContentTemplate(string scriptStr,object currentClass, string tagName, Type templatetype, string controlID)
        {
            // A content-template tag wraps its raw inner markup in an MvcTemplate<T>, taking T
            // from the enclosing class's MvcTemplate property. Items.Add throws if an earlier
            // content template for this id was not yet consumed.
            if (tagName == "contentTemplate")
            {
                Type tempgencls = typeof(MvcTemplate<>);
                Type[] typeArgs = currentClass.GetType().GetProperties().Where(ds => ds.PropertyType.Name == "MvcTemplate`1").FirstOrDefault().PropertyType.GetGenericArguments();
                Type bTemplate = tempgencls.MakeGenericType(typeArgs);
                object bTemplateInstance = Activator.CreateInstance(bTemplate);
                bTemplateInstance.GetType().GetProperty("TagHelperTemplate").SetValue(bTemplateInstance, scriptStr);
                ViewContext.HttpContext.Items.Add("Bold" + controlID + "__ContentTemplate", bTemplateInstance);
                return null;
            }
            else
            { 
                // A tag of the template type first takes the content template left by its
                // children, then any nested template items, then adds itself to the
                // __TemplateItems accumulator.
                if (this.GetType() == templatetype)
                {
                    object contentTemplateOrTemplate = ViewContext.HttpContext.Items["Bold" + controlID + "__ContentTemplate"];
                    ViewContext.HttpContext.Items.Remove("Bold" + controlID + "__ContentTemplate");
                    if (contentTemplateOrTemplate != null)
                        this.GetType().GetProperty("ContentTemplate").SetValue(this, contentTemplateOrTemplate);
                    
                    // The accumulator is a List of this helper's own type, created only when
                    // absent so sibling templates add to one list.
                    Type templates = typeof(List<>);
                    Type listType = templates.MakeGenericType(new Type[] { this.GetType() });
                    object listInstance = Activator.CreateInstance(listType);

                    if (ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__ContentTemplateItems"))
                    {
                        this.GetType().GetProperties().Where(props => props.PropertyType.Name == "List`1" && props.PropertyType.GetGenericArguments()[0].Name == this.GetType().Name).FirstOrDefault().SetValue(this, ViewContext.HttpContext.Items["Bold" + controlID + "__ContentTemplateItems"]);
                        ViewContext.HttpContext.Items.Remove("Bold" + controlID + "__ContentTemplateItems");
                    }

                    if (!ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__TemplateItems")) {
                        ViewContext.HttpContext.Items.Add("Bold" + controlID + "__TemplateItems", Activator.CreateInstance(listType));
                    }
                   
                    object getListFromViewContext = ViewContext.HttpContext.Items["Bold" + controlID + "__TemplateItems"];
                    MethodInfo method = getListFromViewContext.GetType().GetMethod("Add");
                    method.Invoke(getListFromViewContext, new object[] { this });
                }
                else if (ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__TemplateItems"))
                {
                    ViewContext.HttpContext.Items["Bold" + controlID + "__ContentTemplateItems"] = ViewContext.HttpContext.Items["Bold" + controlID + "__TemplateItems"];
                    ViewContext.HttpContext.Items.Remove("Bold" + controlID + "__TemplateItems");
                }
                // When the enclosing class is a different type, the accumulated items are
                // top-level templates. They are appended to __Templates, which SetContentTemplate
                // on the root assigns to the control.
                if (currentClass.GetType() != this.GetType())
                {
                    if (ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__TemplateItems"))
                    {
                        object getchildTemplateList;
                        if (!ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__Templates"))
                        {
                            Type templates = typeof(List<>);
                            Type listType = templates.MakeGenericType(new Type[] { this.GetType() });
                            ViewContext.HttpContext.Items.Add("Bold" + controlID + "__Templates", Activator.CreateInstance(listType));
                        }
                        getchildTemplateList = ViewContext.HttpContext.Items["Bold" + controlID + "__Templates"];
                        getchildTemplateList.GetType().GetMethod("AddRange").Invoke(getchildTemplateList, new object[] { ViewContext.HttpContext.Items["Bold" + controlID + "__TemplateItems"] });
                        ViewContext.HttpContext.Items.Remove("Bold" + controlID + "__TemplateItems");
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Used when a child tag has the same name as its parent, i.e. a recursive structure. It
        /// appends ",prop:" plus this helper's JSON with the child fragments inserted before the
        /// closing brace. prop is the first property whose type is this helper's own type, with its
        /// first letter lowercased: "Items" gives ",items:".
        /// </summary>
        private StringBuilder SetHierarchy(StringBuilder currentStr,string scriptStr)
        {
            string propName = this.GetType().GetProperties().Where(ds => ds.PropertyType.Name.Equals(this.GetType().Name)).FirstOrDefault().Name;
            currentStr.Append("," + char.ToLowerInvariant(propName[0]) + propName.Substring(1) + ":");

            string jsonstr = convert.SerializeToJson(this);
            jsonstr = jsonstr.Insert(jsonstr.LastIndexOf("}"), scriptStr);

            return currentStr.Append(jsonstr);
        }
        /// <summary>
        /// Produces ",dataSource: ej.DataManager({...})" from this helper's own serialized
        /// properties; child fragments are not included.
        /// </summary>
        private StringBuilder SetDataManager(StringBuilder currentStr)
        {
            currentStr.Append(",dataSource: ej.DataManager(");
            return currentStr.Append(convert.SerializeToJson(this) + ")");
        }

        /// <summary>
        /// Builds the usual child fragment ",key:{own fields + child fragments}". The key is the
        /// JsonProperty name of the enclosing class's property of this type, or else the
        /// camel-cased tag name.
        /// </summary>
        private string SetChildProperty(string tagName, string scriptStr, PropertyInfo[] classProperties, object collectionClass, TagHelperOutput output, TagHelperContext context)
        {
            string controlID = context.Items["controlID"].ToString();
            bool collectionPropStatus = collectionClass != null;
            string currentJsonStr = convert.SerializeToJson(this);

            IEnumerable<PropertyInfo> properties = classProperties.Where(item => item.PropertyType.Name == this.GetType().Name);
            if (properties.Count() > 0)
            {
               tagName= (properties.FirstOrDefault().GetCustomAttribute(typeof(JsonPropertyAttribute)) as JsonPropertyAttribute).PropertyName;
            }
            string firstSymbol = "";
            string constructorStr = tagName + ":";
            // Inside a wrapper collection tag no key is written, because the item becomes an array
            // element. The item type is recorded so the wrapper's CompileCollectionProperties can
            // find the list property.
            if (collectionPropStatus)
            {
                constructorStr = "";
                ViewContext.HttpContext.Items["Bold" + controlID + "__ItemType"] = this.GetType();
            }

            // Merges own JSON with child fragments. Own "{}" with scriptStr ",x:1" gives "{" → ""
            // → ",key:{x:1}". Own {"a":1} with ",b:2" gives ",key:{"a":1,b:2}".
            if (scriptStr.Length > 0)
            {
                if (currentJsonStr == "{}")
                    scriptStr = scriptStr.TrimStart(',');
                if (currentJsonStr.LastIndexOf('}') >= 0)
                {
                    currentJsonStr = currentJsonStr.Remove(currentJsonStr.LastIndexOf('}'));
                }
                firstSymbol = "," + constructorStr + "{" + currentJsonStr.TrimStart('{') + scriptStr + "}";
            }
            else
            {
                // Without child fragments, a closing brace is ensured and the JSON is used whole.
                currentJsonStr = currentJsonStr.EndsWith("}") ? currentJsonStr : currentJsonStr + "}";
                firstSymbol = "," + constructorStr + currentJsonStr + scriptStr;
            }

            return firstSymbol;
        }
        /// <summary>
        /// Turns a wrapper tag's item fragments into an array property. Children ",{a:1},{a:2}"
        /// become ",items:[   {a:1},{a:2}]" when the matched property's JSON name is "items".
        /// Nothing changes unless a child recorded __ItemType.
        /// </summary>
        private string CompileCollectionProperties(PropertyInfo[] classProperties, string tagName, string parentTag, string scriptStr, string controlID)
        {
            Type ItemsType = null;
            JsonPropertyAttribute propAttrs = null;
            if (ViewContext.HttpContext.Items.ContainsKey("Bold" + controlID + "__ItemType"))
            {
                ItemsType = (Type)ViewContext.HttpContext.Items["Bold" + controlID + "__ItemType"];
                // The item type is removed once read so it does not affect the next wrapper for
                // this control.
                ViewContext.HttpContext.Items.Remove("Bold" + controlID + "__ItemType");
            }

            if (ItemsType != null)
            {
                // The property is looked up in three steps: a JsonProperty name equal to the tag
                // name, then a converted TagName attribute, then the first JSON-named list whose
                // element type is the item type or its direct base type.
                PropertyInfo classProperty = classProperties.Where(ds => ds.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Where(val => (val as JsonPropertyAttribute).PropertyName == tagName).Any()).FirstOrDefault();
                if (classProperty == null)
                {
                    classProperty = classProperties.Where(ds => ds.GetCustomAttributes(typeof(TagNameAttribute), true).Where(val => Regex.Replace((val as TagNameAttribute).TagName.Remove(0, 2), "-([a-z])", m => m.Value.ToUpper()).Replace("-", "") == tagName).Any()).FirstOrDefault();
                }
                if (classProperty == null)
                {
                    foreach (PropertyInfo property in classProperties)
                    {

                        if (typeof(System.Collections.IList).IsAssignableFrom(property.PropertyType) && property.GetCustomAttributes(false).Where(item => item.GetType().Name == "JsonPropertyAttribute").Count() > 0)
                        {
                            // Only the first generic argument is compared, so this expects a
                            // generic list type such as List<T>.
                            Type currentArgType = property.PropertyType.GetGenericArguments()[0];
                            if ((currentArgType == ItemsType || currentArgType == ItemsType.GetTypeInfo().BaseType))
                            {
                                var attrs = property.GetCustomAttributes(false);
                                propAttrs = (attrs.Where(item => item.GetType().Name == "JsonPropertyAttribute").FirstOrDefault() as JsonPropertyAttribute);
                                if (propAttrs == null)
                                {
                                    continue;
                                }
                                classProperty = property;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    var attrs = classProperty.GetCustomAttributes(false);
                    propAttrs = (attrs.Where(item => item.GetType().Name == "JsonPropertyAttribute").FirstOrDefault() as JsonPropertyAttribute);
                }
                if (propAttrs != null)
                {
                    // The leading comma of the first item is dropped so the array does not start
                    // with an empty element.
                    scriptStr = scriptStr.Trim().TrimStart(',');
                    scriptStr = scriptStr.Insert(0, "," + propAttrs.PropertyName + ":[   ");
                    scriptStr += "]";
                }
            }
            return scriptStr;
        }

        /// <summary>
        /// Finds the non-public GetControlDetails declared on the concrete class itself; inherited
        /// versions are skipped by the DeclaringType check. It calls it with the tag name minus
        /// hyphens when it takes a parameter, e.g. "bold-report-viewer" → "boldreportviewer".
        /// </summary>
        private void GetControlInstance(string controlID, TagHelperContext context, TagHelperOutput output)
        {
            MethodInfo getDetailsMethod = this.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(item => (item.Name == "GetControlDetails" && item.DeclaringType.Name == this.GetType().Name)).FirstOrDefault();
            Type controlType = null;

            object[] param = new object[0];
            if (getDetailsMethod.GetParameters().Count() > 0)
                param = new object[] { output.TagName.Replace("-", "") };

            object details = getDetailsMethod.Invoke(this, param);
            // The returned object is read by reflection: "type" is required. Optional MvcTemplate
            // and PaneTemplate types are passed to child tags through context.Items.
            controlType = details.GetType().GetProperty("type").GetValue(details) as Type;
            control = Activator.CreateInstance(controlType);
            if(details.GetType().GetProperty("MvcTemplate") != null)
                context.Items["TemplateType"] = details.GetType().GetProperty("MvcTemplate").GetValue(details) as Type;
            if (details.GetType().GetProperty("PaneTemplate") != null)
                context.Items["PaneType"] = details.GetType().GetProperty("PaneTemplate").GetValue(details) as Type;
        }

        /// <summary>
        /// True when templateType declares an HtmlTargetElement whose ParentTag equals this tag
        /// name, marking a propertyless wrapper as a template holder. An instance is created only
        /// to read its attributes.
        /// </summary>
        private bool CheckTemplateTag(string tagName, Type templateType)
        {
            object[] HTMLAttrs = null;
            if (templateType != null)
            {
                object template = Activator.CreateInstance(templateType);
                HTMLAttrs = template.GetType().GetCustomAttributes(false).Where(item => item.GetType().Name == "HtmlTargetElementAttribute").ToArray();
                foreach (var HTMLAttr in HTMLAttrs)
                {
                    if (HTMLAttr.GetType().GetProperty("ParentTag").GetValue(HTMLAttr).ToString() == tagName)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Root path: seeds context.Items so nested tags know the control id, that they are
        /// children, and which object owns them. It then builds the plugin call from own properties
        /// plus the fragments the children emitted.
        /// </summary>
        private string RenderControl(TagHelperContext context, TagHelperOutput output)
        {   
            string tagName = output.TagName;
            string controlID = ControlID = context.AllAttributes["id"].Value.ToString();
            context.Items["controlID"] = controlID;
            context.Items["IsChild"] = true;
            context.Items["CollectionClassHolder"] = context.Items["ClassHolder"] = this;
            context.Items["CollectionDummyClass"] = null;
            
            string parentTag = Regex.Replace(tagName, "bold\\-", "");
            // The stored name has the "bold-" prefix removed and each word's first character
            // lowercased; GetChildContent compares it with child tag names.
            context.Items["ParentTag"] = Regex.Replace(parentTag, "\\b.", m => m.Value.ToLower());
            GetControlInstance(controlID, context, output);

            // A data manager renders as a global variable, "window.<id> = <PluginName>(json);",
            // and its children are not read.
            if (tagName == "bold-data-manager")
            {
                StringBuilder script = new StringBuilder();
                script.Append("window." + controlID + " = " + control.GetType().GetProperty("PluginName").GetValue(control) + "(");
                string currentJsonStr = convert.SerializeToJson(this);
                script.Append(currentJsonStr);
                script.Append(");");
                
                return CreateElementsAndScripts(control, tagName, controlID, script.ToString());
            }
            else
            {
                Type contTemplateType = context.Items.ContainsKey("TemplateType") ? context.Items["TemplateType"] as Type : null;
                StringBuilder script = new StringBuilder();
                script.Append("$(\"#" + controlID + "\")." + control.GetType().GetProperty("PluginName").GetValue(control) + "(");

                // Blocking on Result runs every nested tag's Process now. Their fragments and
                // HttpContext.Items entries exist only after this, so SetContentTemplate must come
                // later.
                var getContentTask = output.GetChildContentAsync();
                string finalScript = "";
                string currentJsonStr = "";
                TagHelperContent childBlock = getContentTask.Result;
                StringBuilder scriptVal = new StringBuilder();
                if (childBlock.IsModified)
                {
                    // Children set their fragments as encoded text, so the content is decoded back
                    // to script. Line breaks and any remaining literal bold-/b- tags are removed.
                    finalScript = WebUtility.HtmlDecode(childBlock.GetContent()).Replace("\r\n", "");
                    finalScript =Regex.Replace(finalScript,@"</bold-\w+>|<bold-\w+>|</b-\w+>|<b-\w+>", "");
                    scriptVal.Append(finalScript);
                }
                currentJsonStr = convert.SerializeToJson(this);
                SetContentTemplate(contTemplateType, controlID);

                // Own {"a":1} with children ",b:[...]" gives $("#id").plugin({"a":1,b:[...]}); own
                // "{}" with ",x:1" gives ...plugin({x:1}); with neither, the call is ...plugin();.
                if (currentJsonStr.ToString() != "{}" || scriptVal.ToString() != "")
                {
                    if (currentJsonStr.ToString() == "{}")
                    {
                        scriptVal = new StringBuilder(scriptVal.ToString().TrimStart().TrimStart(','));
                    }
                    int lastIndex = currentJsonStr.LastIndexOf("}");
                    if (lastIndex > -1)
                        currentJsonStr = currentJsonStr.Remove(lastIndex);
                    script.Append(currentJsonStr);
                    script.Append(scriptVal.ToString().TrimEnd(',') + "});");
                }
                else
                    script.Append(");");

                return CreateElementsAndScripts(control, tagName, controlID, script.ToString());
            }
        }

        /// <summary>
        /// Child path: returns this tag's fragment, or null when the tag only stored template data.
        /// The tag name loses its b-/bold- prefix and is camel-cased, e.g. "b-content-template" →
        /// "contentTemplate".
        /// </summary>
        private StringBuilder GetChildContent(TagHelperContext context, TagHelperOutput output)
        {
            string tagName = Regex.Replace(output.TagName, "^(b\\-|bold\\-)", "");
            tagName = Regex.Replace(tagName, "-([a-z])", m => m.Value.ToUpper()).Replace("-", "");
            string parentTag = context.Items["ParentTag"].ToString();
            string controlID = context.Items["controlID"].ToString();
            StringBuilder currentScripts = new StringBuilder();
            // ParentTag and ClassHolder are replaced before the child content is awaited, so
            // nested tags see this tag as their parent.
            context.Items["ParentTag"] = tagName;
            object currentClasslt = context.Items["ClassHolder"];
            context.Items["ClassHolder"] = this;
            var childDummyCls = context.Items["CollectionDummyClass"];
            var contTemplateType = context.Items.ContainsKey("TemplateType") ? context.Items["TemplateType"] as Type : null;
            // A class that derives directly from ReportsTagHelper and adds no public properties is
            // a pure wrapper. It becomes CollectionDummyClass so its children emit keyless items.
            // ClassHolder stays the real parent so property lookups still target the owning class.
            var isET = GetType().GetTypeInfo().BaseType == typeof(ReportsTagHelper) && (GetType().GetProperties().Count() == GetType().GetTypeInfo().BaseType.GetProperties().Count());
            if (isET)
            {
                context.Items["CollectionDummyClass"] = this;
                context.Items["ClassHolder"] = currentClasslt;
            }

            else
                context.Items["CollectionDummyClass"] = null;
            var getContetTask = output.GetChildContentAsync();
            string templatescript = "";
            PropertyInfo[] classProperties = currentClasslt.GetType().GetProperties();

            TagHelperContent childBlock = getContetTask.Result;

            if (childBlock.IsModified)
                templatescript = WebUtility.HtmlDecode(childBlock.GetContent()).Replace("\r\n", "").TrimStart().TrimEnd();

            bool isContentTemplate = isET ? CheckTemplateTag(output.TagName, contTemplateType) : false;

            // Template tags store their data instead of emitting JSON. They return null and end
            // here unless the control has a pane type and either no template type or one equal to
            // it; in that case they also fall through and emit a fragment.
            if (tagName == "contentTemplate" || isContentTemplate||  this.GetType()== contTemplateType)
            {
                string getChildScript = GetContentTemplate(templatescript, currentClasslt, tagName, contTemplateType,controlID);
                if (getChildScript == null)
                    output.SuppressOutput();
                else
                    output.Content.SetContent(getChildScript);

                if (tagName == "contentTemplate" || !context.Items.ContainsKey("PaneType"))
                    return null;
                else if (context.Items.ContainsKey("PaneType"))
                {
                    if (context.Items.ContainsKey("PaneType") && context.Items.ContainsKey("TemplateType"))
                    {
                        bool templateStatus = context.Items["TemplateType"].ToString() == context.Items["PaneType"].ToString();
                        if (!templateStatus)
                            return null;
                    }
                }
            }

            // If CompileCollectionProperties changed a non-empty script, it is already the
            // complete ",name:[...]" fragment and must not be wrapped again.
            bool isCompiled=false;
            string compiledCollectionproperties = isET ? CompileCollectionProperties(classProperties, tagName, parentTag, templatescript, controlID) : templatescript;
            if (compiledCollectionproperties != templatescript&& templatescript.Length>0)
            {
                isCompiled = true;
            }
            templatescript = compiledCollectionproperties;

            // The fragment form depends on the tag: a data manager, a tag nested in one with the
            // same name, or an ordinary child property.
            if (tagName == "datamanager")
            {
                currentScripts = SetDataManager(currentScripts);
            }
            else if (parentTag == tagName)
            {
                currentScripts = SetHierarchy(currentScripts, templatescript);
            }
            else
            {
                if (!isCompiled)
                {
                    currentScripts.Append(SetChildProperty(tagName, templatescript, classProperties, childDummyCls, output, context));
                }
                else
                {
                    currentScripts.Append(templatescript);
                }
            }
            return currentScripts;
        }
        /// <summary>
        /// Hooks a control class overrides to describe itself; GetControlInstance uses only an
        /// override declared on the concrete class.
        /// </summary>
        protected virtual object GetControlDetails()
        {
            return null;
        }
        protected virtual object GetControlDetails(string pluginName)
        {
            return null;
        }
        /// <summary>
        /// A tag acts as a child when inside a control and it either lacks an id or lacks the bold-
        /// prefix; a nested bold- tag with an id renders as its own control. A null fragment leaves
        /// the output GetChildContent already suppressed. A fragment is set as encoded text, which
        /// the parent decodes, while a root control's HTML is appended unencoded.
        /// </summary>
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            if (context.Items.ContainsKey("IsChild")&&(context.AllAttributes["id"] == null || !output.TagName.StartsWith("bold-")))
            {
                StringBuilder script = GetChildContent(context, output);
                if (script == null)
                    return;
                output.SuppressOutput();
                output.Content.SetContent(script.ToString());
            }
            else
            {
                var render = RenderControl(context, output);
                output.SuppressOutput();
                output.Content.AppendHtml(render.ToString());
            }
        }
    }
}
