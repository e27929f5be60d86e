using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GenerateTemplateParametrs : MonoBehaviour
{
    /// <summary>
    /// Template entries set up in the Inspector.
    /// </summary>
    public List<TemplateObject> _templateObject;
}

[Serializable]
public class TemplateObject
{
    public string name;
    public GenerateTemplateDesignations typ;
    public ICanBeInTemplate prefab;
    public List<KeyValuePairSer> parametrs;

    /// <summary>
    /// Makes a copy with new parameter pairs, so editing the copy's parametrs leaves the source
    /// list unchanged. name, typ and prefab are assigned straight from the source. The source
    /// parametrs must not be null.
    /// </summary>
    public static TemplateObject Spawn(TemplateObject source)
    {
        TemplateObject copy = new TemplateObject();
        copy.name =source.name;
        copy.typ = source.typ;
        copy.prefab = source.prefab;
        copy.parametrs = new List<KeyValuePairSer>();
        foreach (var param in source.parametrs)
        {
            copy.parametrs.Add(new KeyValuePairSer() { key=param.key,value=param.value});
        }
        return copy;
    }
}
[Serializable]
public class KeyValuePairSer
{
    //key должен совпадать с названием переменной класса который реализует interface ICanBeInTemplate
    public string key;
    //value задается с обязательными кавычками, в случае если это string  в противном случае парсится в зависимости от типа
    public string value;
}
