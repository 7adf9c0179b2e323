using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace KactusDiscovery {
    /// <summary>
    /// Serializa cada operación con sus ServiceKnownType (object[] dentro de un object): Mono los
    /// descarta en las operaciones sincrónicas, en el cliente y en el servicio.
    /// </summary>
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior {
        private readonly OperationDescription operacion;

        private KnownTypesBehavior(OperationDescription operacion) : base(operacion) {
            this.operacion = operacion;
        }

        /// <summary>
        /// The operation's ServiceKnownType list is merged into the types the serializer already
        /// gets, with duplicates dropped by Union.
        /// </summary>
        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes) {
            return base.CreateSerializer(type, name, ns, knownTypes.Union(operacion.KnownTypes).ToList());
        }

        /// <summary>
        /// Call this before the factory creates a channel or the host opens, because operation
        /// behaviors are applied at that point.
        /// </summary>
        public static void Aplicar(ContractDescription contrato) {
            foreach (OperationDescription operacion in contrato.Operations) {
                // The default behavior is removed first so that only this one builds the
                // operation's serializer.
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new KnownTypesBehavior(operacion));
            }
        }
    }
}
