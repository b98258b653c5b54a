/*
 * Reads, writes and defaults message fields by reflection, matching a property whose name equals
 * the field code. GetProperty and SetProperty walk an object's properties and recurse into the
 * items of each List property, passing the owning CDAnetMessage's A03 and A04 as version and type,
 * so nested records are searched too. A field code may carry an index, parsed by
 * IndexedFieldDetail, which limits recursion to the list item at that position. Properties marked
 * with SetOnlyIfExistInTxnAttribute are skipped unless "version:type" appears in its
 * comma-separated list. SetDefaultValue fills writable, non-list properties from FieldValidators
 * defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CDAnetMessage
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// Returns null when nothing matches. An indexed code returns the first match. Otherwise,
        /// one direct match returns the bare value and several return a List&lt;object&gt;. Any
        /// match found inside a list item also returns a List&lt;object&gt;, even when it is the
        /// only one.
        /// </summary>
        public static object GetProperty(object obj, string fieldCode, string version = null, string type = null)
        {
            IndexedFieldDetail indexDetails = IndexedFieldDetail.GetIndexedFieldDetails(fieldCode);

            bool listFound = false;
            List<object> properties = new List<object>();
            List<PropertyInfo> propertyInfos = obj.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).ToList();
            // An Index of -1 means the field code carried no index.
            bool isIndexed = indexDetails.Index != -1;

            foreach (PropertyInfo prop in propertyInfos)
            {
                var onlyIfExistInTxnAttr = prop.GetCustomAttribute<SetOnlyIfExistInTxnAttribute>(false);
                if (onlyIfExistInTxnAttr != null)
                {
                    var allowedForTxns = onlyIfExistInTxnAttr.TransactionsPropertyExistIn.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    // The version and type form a key such as "04:11" that must appear in the
                    // attribute's list. At the top level both default to null, so the key is ":"
                    // and tagged properties are skipped.
                    if (allowedForTxns.All(v => v != $"{version}:{type}"))
                    {
                        continue;
                    }
                }

                // Any generic List<T> is matched by its CLR name "List`1". Objects holding such a
                // property must be CDAnetMessage instances, otherwise the cast below throws.
                if (prop.PropertyType.Name == "List`1")
                {
                    // Nested items are filtered with this message's own A03 and A04, not the
                    // version and type passed into this call.
                    var txnVersion = ((CDAnetMessage)obj).A03;
                    var txnType = ((CDAnetMessage)obj).A04;
                    int i = 0;
                    foreach (object item in (IEnumerable) prop.GetValue(obj))
                    {
                        if (isIndexed)
                        {
                            // The counter restarts for each list property, so index 1 selects the
                            // second item of every list property, and only the first result is
                            // returned.
                            if (indexDetails.Index == i)
                            {
                                // The full field code is passed on and re-parsed, so the same
                                // index also applies to any lists inside the item.
                                var result = GetProperty(item, fieldCode, txnVersion, txnType);
                                if (result != null)
                                {
                                    properties.Add(result);
                                }
                            }
                            i++;
                        }
                        else
                        {
                            var result = GetProperty(item, fieldCode, txnVersion, txnType);
                            if (result != null)
                            {
                                // This is only set on the unindexed path. It forces a list result
                                // even when just one item matched.
                                listFound = true;
                                properties.Add(result);
                            }
                        }
                    }
                }
                else if ((prop.Name == "B01" || prop.Name == "B02") && (obj is Version4.PaymentReconciliationResponse || obj is Version4.SummaryReconciliationResponse))
                {
                    // B01 and B02 are never read or written on these two response types, even when
                    // they are the requested code.
                    continue;
                }
                else if (prop.Name == indexDetails.FieldCode)
                {
                    properties.Add(prop.GetValue(obj));
                }
            }

            if (!properties.Any())
            {
                return null;
            }

            if (isIndexed)
            {
                if (!properties.Any())
                {
                    return null;
                }
                return properties.First();
            }

            if (!listFound)
            {
                if (properties.Count == 1)
                {
                    return properties.First();
                }
                return properties;
            }
            return properties;
        }

        /// <summary>
        /// Assigns the value to every matching property, directly or inside list items, and returns
        /// true if at least one assignment happened.
        /// </summary>
        public static bool SetProperty(object obj, string fieldCode, object value, string version = null, string type = null)
        {
            IndexedFieldDetail indexDetails = IndexedFieldDetail.GetIndexedFieldDetails(fieldCode);
            bool result = false;
            bool isIndexed = indexDetails.Index != -1;

            try
            {
                List<PropertyInfo> propertyInfos = obj.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).ToList();

                foreach (PropertyInfo prop in propertyInfos)
                {
                    var onlyIfExistInTxnAttr = prop.GetCustomAttribute<SetOnlyIfExistInTxnAttribute>(false);
                    if (onlyIfExistInTxnAttr != null)
                    {
                        var allowedForTxns = onlyIfExistInTxnAttr.TransactionsPropertyExistIn.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (allowedForTxns.All(v => v != $"{version}:{type}"))
                        {
                            continue;
                        }
                    }

                    if (prop.PropertyType.Name == "List`1")
                    {
                        var txnVersion = ((CDAnetMessage)obj).A03;
                        var txnType = ((CDAnetMessage)obj).A04;
                        int i = 0;
                        foreach (object item in (IEnumerable)prop.GetValue(obj))
                        {
                            if (isIndexed)
                            {
                                if (indexDetails.Index == i)
                                {
                                    var propResult = SetProperty(item, fieldCode, value, txnVersion, txnType);
                                    result = result || propResult;
                                }
                                i++;
                            }
                            else
                            {
                                var propResult = SetProperty(item, fieldCode, value, txnVersion, txnType);
                                result = result || propResult;
                            }
                        }
                    }
                    else if ((prop.Name == "B01" || prop.Name == "B02") && (obj is Version4.PaymentReconciliationResponse || obj is Version4.SummaryReconciliationResponse))
                    {
                        continue;
                    }
                    else if (prop.Name == indexDetails.FieldCode)
                    {
                        // The types must match exactly, with no conversion. For example, an int
                        // value for a long property throws. A null value makes GetType throw,
                        // which the bare catch below turns into a return of the current result.
                        if (prop.PropertyType != value.GetType())
                        {
                            throw new InvalidTypeReceivedException($"Invalid value type received. Field Code: {fieldCode} Received Value Type: {value.GetType()}, Allowed Value type: {prop.PropertyType}");
                        }
                        prop.SetValue(obj, value);
                        result = true;
                    }
                }

                return result;
            }
            catch (InvalidTypeReceivedException)
            {
                // Type mismatches are rethrown, so they reach the caller even from deep recursion.
                // Any other exception stops the walk, and values already assigned stay in place.
                throw;
            }
            catch
            {
                return result;
            }
        }

        public static bool SetDefaultValue(object obj, string version, string type)
        {
            bool result = false;
            try
            {
                // GetProperties() with no flags returns only public instance properties, unlike
                // the lookups above, which include non-public ones.
                List<PropertyInfo> propertyInfos = obj.GetType().GetProperties().Where(p => p.CanWrite).ToList();

                foreach (PropertyInfo prop in propertyInfos)
                {
                    if (prop.GetCustomAttributes<IgnoreSetDefaultAttribute>(false).Any())
                    {
                        continue;
                    }

                    var onlyIfExistInTxnAttr = prop.GetCustomAttribute<SetOnlyIfExistInTxnAttribute>(false);
                    if (onlyIfExistInTxnAttr != null)
                    {
                        var allowedForTxns = onlyIfExistInTxnAttr.TransactionsPropertyExistIn.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (allowedForTxns.All(v => v != $"{version}:{type}"))
                        {
                            continue;
                        }
                    }

                    // Lists are skipped, so items inside them get no defaults from this call.
                    if (prop.PropertyType.Name == "List`1")
                    {
                        continue;
                    }

                    object value;
                    if (prop.Name == "G02" && obj.GetType() == typeof(ProcedureExplanations))
                    {
                        // G02 on ProcedureExplanations always takes its default from version "04",
                        // whatever version was passed.
                        value = FieldValidators.GetDefaultValue("04", prop.Name);
                    }
                    else
                    {
                        value = FieldValidators.GetDefaultValue(version, prop.Name);
                    }
                    // If GetDefaultValue returns null, GetType throws here and the bare catch ends
                    // the pass, keeping the defaults already set.
                    if (prop.PropertyType != value.GetType())
                    {
                        throw new InvalidDefaultValueReceivedException($"Invalid Default value received. Field Code: {prop.Name} Received Default Value Type: {value.GetType()}, Allowed Value type: {prop.PropertyType}");
                    }
                    prop.SetValue(obj, value);
                    result = true;
                }

                return result;
            }
            catch (InvalidDefaultValueReceivedException)
            {
                // A type mismatch between a default and its property is rethrown. Other failures
                // just return whether anything was set.
                throw;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the index is negative or past the end. A null list
        /// still throws, because ElementAt raises ArgumentNullException, which is not caught.
        /// </summary>
        public static T GetAtIndex<T>(this List<T> list, int index) where T : class
        {
            try
            {
                return list.ElementAt(index);
            }
            catch (ArgumentOutOfRangeException)
            {
                return default(T);
            }
        }
    }
}
