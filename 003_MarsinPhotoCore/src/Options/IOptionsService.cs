/*
 * Builds and shows the options dialog, where pages can be added one at a time or filtered in or
 * out by predicate, and Show returns a bool.
 */
using System;
using Mars.Common.Options;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Options
{
	public interface IOptionsService : IService
	{
		void IncludePage(IOptionPage page);
		void ExcludePages(Predicate<IOptionPage> predicate);
		void OnlyPages(Predicate<IOptionPage> predicate);

		bool Show();
	}
}
