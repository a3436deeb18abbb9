/*
 * Serializes and deserializes any type with System.Text.Json through one shared options set. A
 * resolver modifier strips properties, so only fields are written and read.
 */
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace WelbeVel.RoadRules.Services {
    // Json of [Serializable] data the way JsonUtility writes it: public fields only, no properties
    public class SerializeService {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        public string SerializeToString<T>(T data) {
            return JsonSerializer.Serialize(data, options);
        }

        public T DeserializeFromString<T>(string data) {
            return JsonSerializer.Deserialize<T>(data, options);
        }

        /// <summary>
        /// For Score this means ScoreValue and Percentage are dropped, and only Minimum, Maximum
        /// and Value are saved. Fields marked [NonSerialized] are removed as well.
        /// </summary>
        private static void FieldsOnly(JsonTypeInfo info) {
            if (info.Kind != JsonTypeInfoKind.Object) {
                return;
            }

            // The loop walks backwards, so RemoveAt does not shift entries that have not been
            // checked yet.
            for (int i = info.Properties.Count - 1; i >= 0; i--) {
                FieldInfo field = info.Properties[i].AttributeProvider as FieldInfo;
                if (field == null || field.IsNotSerialized) {
                    info.Properties.RemoveAt(i);
                }
            }
        }
    }
}
