/*
 * Delegate shapes for creating an object, adding to a collection or dictionary, and getting or
 * setting a value through untyped object references.
 */
namespace SeldaLor.SeldaLorSdk_XamlTypeInfo
{
    delegate object Activator();
    delegate void AddToCollection(object instance, object item);
    delegate void AddToDictionary(object instance, object key, object item);
    delegate object Getter(object instance);
    delegate void Setter(object instance, object value);
}
