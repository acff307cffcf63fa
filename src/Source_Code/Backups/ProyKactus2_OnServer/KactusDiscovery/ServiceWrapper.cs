using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Canal WCF hacia el servidor de aplicaciones Kactus, en net.tcp://servidor:puerto/.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String pStServidor, String pStPuerto)
        {
            // Transport security and the trailing "/" must match the server's endpoint, or the
            // connection is refused.
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport),
                new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/"));
            // Must run before CreateChannel, because the factory's description is fixed once the
            // channel is built.
            SerializadorTiposConocidos.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    /// <summary>
    /// El WCF de Mono no entrega los tipos conocidos de una operacion ([ServiceKnownType]) al serializador
    /// de una operacion sincrona: este comportamiento se los entrega. Se aplica al contrato del cliente y del servidor.
    /// </summary>
    public class SerializadorTiposConocidos : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        public SerializadorTiposConocidos(OperationDescription operacion) : base(operacion)
        {
            this.operacion = operacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, String name, String ns, IList<Type> knownTypes)
        {
            // The knownTypes argument is ignored and the operation's own KnownTypes are used
            // instead.
            return base.CreateSerializer(type, name, ns, operacion.KnownTypes);
        }

        public static void Aplicar(ContractDescription contrato)
        {
            foreach (OperationDescription operacion in contrato.Operations)
            {
                // The default behavior is removed first, so this one is the only serializer
                // behavior on the operation.
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new SerializadorTiposConocidos(operacion));
            }
        }
    }
}
