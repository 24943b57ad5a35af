/*
 * Creates the connector for the run mode: the auto-capture one with its source, or the interactive
 * one. Both are created with new rather than resolved, so their unset public properties are filled
 * from the Autofac context.
 */
using Autofac;

namespace Mars.inPhoto.Core
{
    public class CameraConnectorFactory
    {                    
        private readonly IComponentContext componentContext;

        public CameraConnectorFactory(IComponentContext componentContext)
        {
            this.componentContext = componentContext;
        }

        public IImageSourceConnector Create(bool autoCaptureMode, string source)
        {
            var connector = autoCaptureMode
                ? (IImageSourceConnector) new AutoCaptureCameraConnector(source)
                : new CameraConnector();

            componentContext.InjectUnsetProperties(connector);

            return connector;
        }
    }
}
