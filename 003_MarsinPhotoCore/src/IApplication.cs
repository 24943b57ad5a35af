/*
 * Entry point that runs with a chosen bootstrapper type and the arguments, accepts Autofac
 * modules, and holds the CLI flags.
 */
using Autofac.Core;

namespace Mars.inPhoto.Core
{
	public interface IApplication
	{
		void Run<TBootstrapper>(string[] args) where TBootstrapper : IBootstrapper;
		void AddModule(IModule module);

		bool IsCli { get; set; }
		bool AllowUIwithCli { get; set; }
	}
}
