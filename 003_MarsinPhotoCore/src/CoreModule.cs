/*
 * Wires the application's services into an Autofac container and builds the name that identifies a
 * running instance. CoreModule.Load registers MainForm as the one shared Form, a scheduler bound
 * to that form, command-line services fed with the constructor's arguments, and messaging keyed by
 * GlobalAppName. SingleInstance and InphotoMessenger both read GlobalAppName.Value, so they share
 * one name.
 */
using System.Reactive.Concurrency;
using Autofac;
using Mars.Common;
using Mars.Common.Tools;
using Mars.Common.Wizard;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Concurrency;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.Voice;
using ImageProcessorModule;
using System.Windows.Forms;
using System;
using System.IO;
using System.Reactive.Linq;
using System.ComponentModel.Composition;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Core.Activators;
using Autofac.Core.Lifetime;
using Autofac.Core.Registration;
using ControlScheduler = Mars.inPhoto.Core.Concurrency.ControlScheduler;

namespace Mars.inPhoto.Core
{
	public class CoreModule : ModuleBase
	{
		private readonly string[] args;

		public CoreModule(string[] args)
		{
			this.args = args;
		}

		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);
			builder.RegisterType<MainForm>().AsImplementedInterfaces().As<Form>().SingleInstance();
			// The scheduler is built on the resolved Form, which is the single MainForm instance
			// registered just above.
			builder.Register(c => new ControlScheduler(c.Resolve<Form>()))
				.As<IScheduler>().SingleInstance();
			// Autofac is told to consider non-public instance constructors, and the stored
			// argument array is passed to the parameter named args.
			builder.RegisterGeneric(typeof (CommandLineService<>)).As(typeof (ICommandLineService<>))
				.FindConstructorsWith(t => t.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
				.WithParameter("args", args)
				.SingleInstance();
			// Registers a delegate rather than a connector, so consumers can create connectors on
			// demand from a bool and a string.
			builder.Register(c => new Func<bool, string, IImageSourceConnector>(
				new CameraConnectorFactory(c.Resolve<IComponentContext>()).Create)).AsSelf();
			builder.Register(c => new MasterForm { Text = Resources.NewProfileWizard }).As<IMasterForm>();
			builder.RegisterType<ImageProcessorForm>().AsSelf();

			builder.Register(c => new GlobalAppName(c.Resolve<ApplicationInformation>()));
			builder.Register(c => new SingleInstance(c.Resolve<GlobalAppName>().Value, false, true)).SingleInstance();
			builder.Register(c => new InphotoMessenger(
				c.Resolve<GlobalAppName>().Value,
				AppInfo.IsCli,
				c.Resolve<ICommandLineMessageDispatcher>(),
				c.Resolve<ILogMessageHandler>()
				)).AsImplementedInterfaces().SingleInstance();
			builder.RegisterType<Worker>().AsSelf();
			builder.RegisterType<FileNameProvider>().As<IFileNameProvider>();

			// Options pages are registered from this assembly and from the one containing
			// VoiceOptionsPage.
			RegisterOptionsPages(builder, System.Reflection.Assembly.GetExecutingAssembly());
			RegisterOptionsPages(builder, System.Reflection.Assembly.GetAssembly(typeof(VoiceOptionsPage)));
		}
	}

	public class GlobalAppName
	{
		public GlobalAppName(ApplicationInformation applicationInformation)
		{
			Value = AppInfo.ProductName;
			if (applicationInformation.IsCli && applicationInformation.AllowUIwithCli)
				Value += " CLI";
			// For a product name "Foo Bar" with CLI and UI both allowed: "Foo Bar CLI", then
			// "foo-bar-cli", then "idphotocapture-foo-bar-cli".
			Value = Value.Replace(' ', '-').ToLower();
			Value = "idphotocapture-" + Value;
		}

		public string Value { get; }
	}
}
