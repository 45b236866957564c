// Stands in for the phone's screen and Xamarin.Forms' Android platform behind it: shows the
// application's pages as text and takes typed commands in place of touches.
// - Navigation: it is the platform's navigation (modal stack) under Application.NavigationProxy,
//   follows Application.MainPage, NavigationPage pushes/pops and tab changes, and raises
//   Appearing/Disappearing in Android's order: the page going away disappears first, then the
//   page coming up appears; on a modal pop both happen before Application.ModalPopped.
// - Pages it shows get IsPlatformEnabled, so their DisplayAlert/DisplayActionSheet messages
//   (MessagingCenter AlertArguments/ActionSheetArguments) reach it; they are answered from typed
//   input (`answer TEXT`; `back` dismisses: an alert gives false, an action sheet null).
// - The screen prints the current page: title, toolbar items, tabs, labels, entries, switches,
//   pickers, buttons and list rows, the ones to act on numbered; see Help for the commands.
// Input and output are Console.In/Out unless Input/Output are set (tests pass their own).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace StandIn.Screen
{
	public class ConsoleScreen : INavigation
	{
		public const string Help = "commands: tap N | text N VALUE | pick N I | toggle N | row N | tab N | tool N | touch N X Y | back | answer TEXT | show | wait SECONDS | wait TEXT | quit";

		public static TextReader Input { get; set; }
		public static TextWriter Output { get; set; }
		public static ConsoleScreen Current { get; private set; }

		// How long `wait TEXT` waits for the text to show, in seconds.
		public static int WaitTimeout { get; set; } = 60;

		readonly Android.App.Activity activity;
		readonly Application application;
		readonly List<Page> modals = new List<Page>();
		readonly HashSet<Page> attached = new HashSet<Page>();
		readonly Dictionary<Page, Page> shownTabs = new Dictionary<Page, Page>();
		readonly List<object> dialogs = new List<object>();
		readonly ManualResetEventSlim finished = new ManualResetEventSlim();
		readonly object outputLock = new object();
		Page root;
		volatile bool commandRunning;
		bool dirty;
		bool flushPosted;
		List<object> items = new List<object>();
		List<Page> tabs = new List<Page>();
		List<ToolbarItem> tools = new List<ToolbarItem>();
		MultiPage<Page> tabbed;

		static ConsoleScreen()
		{
			UiThread.UnhandledException += e =>
			{
				if (Current != null)
					Current.Print("!! unhandled exception: " + e);
				else
					System.Console.Error.WriteLine("!! unhandled exception on the UI thread: " + e);
			};
		}

		ConsoleScreen(Android.App.Activity activity, Application application)
		{
			this.activity = activity;
			this.application = application;
		}

		public Application Application => application;
		public bool IsFinished => finished.IsSet;
		public WaitHandle Finished => finished.WaitHandle;

		// The page on top: the last modal page, else the main page.
		public Page Top => modals.Count > 0 ? modals[modals.Count - 1] : root;

		static TextWriter Out => Output ?? System.Console.Out;

		// Shows the application (LoadApplication); runs on the UI thread.
		public static ConsoleScreen Load(Android.App.Activity activity, Application application)
		{
			Current?.Detach();
			var screen = new ConsoleScreen(activity, application);
			Current = screen;
			application.NavigationProxy.Inner = screen;
			application.PropertyChanged += screen.OnApplicationPropertyChanged;
			MessagingCenter.Subscribe<Page, AlertArguments>(screen, Page.AlertSignalName, screen.OnAlert);
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(screen, Page.ActionSheetSignalName, screen.OnActionSheet);
			screen.SetPage(application.MainPage);
			return screen;
		}

		void Detach()
		{
			application.PropertyChanged -= OnApplicationPropertyChanged;
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
			finished.Set();
		}

		// Ends the run (the activity finishing).
		public void Finish()
		{
			finished.Set();
		}

		public void Print(string text)
		{
			lock (outputLock)
			{
				Out.WriteLine(text);
				Out.Flush();
			}
		}

		#region Navigation

		void OnApplicationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Application.MainPage))
				SetPage(application.MainPage);
		}

		// A new main page replaces everything shown, modal pages too.
		void SetPage(Page page)
		{
			if (page == root)
				return;
			var old = Top;
			old?.SendDisappearing();
			foreach (var modal in modals)
				Forget(modal);
			modals.Clear();
			if (root != null)
				Forget(root);
			root = page;
			if (page != null)
			{
				Track(page);
				page.SendAppearing();
			}
			Changed();
		}

		void Track(Page page)
		{
			if (page == null || !attached.Add(page))
				return;
			page.IsPlatformEnabled = true;
			if (page is NavigationPage nav)
			{
				nav.Pushed += OnPushed;
				nav.Popped += OnPopped;
				nav.PoppedToRoot += OnPoppedToRoot;
				foreach (var child in nav.Navigation.NavigationStack)
					Track(child);
			}
			else if (page is MultiPage<Page> multi)
			{
				multi.CurrentPageChanged += OnCurrentPageChanged;
				shownTabs[multi] = multi.CurrentPage;
				foreach (var child in multi.Children)
					Track(child);
			}
		}

		void Forget(Page page)
		{
			if (page == null || !attached.Remove(page))
				return;
			page.IsPlatformEnabled = false;
			if (page is NavigationPage nav)
			{
				nav.Pushed -= OnPushed;
				nav.Popped -= OnPopped;
				nav.PoppedToRoot -= OnPoppedToRoot;
				foreach (var child in nav.Navigation.NavigationStack)
					Forget(child);
			}
			else if (page is MultiPage<Page> multi)
			{
				multi.CurrentPageChanged -= OnCurrentPageChanged;
				shownTabs.Remove(multi);
				foreach (var child in multi.Children)
					Forget(child);
			}
		}

		static Page Child(Page page)
		{
			return (page as IPageContainer<Page>)?.CurrentPage;
		}

		bool IsShown(Page page)
		{
			for (var p = Top; p != null; p = Child(p))
				if (p == page)
					return true;
			return false;
		}

		void OnPushed(object sender, NavigationEventArgs e)
		{
			var nav = (NavigationPage)sender;
			var stack = nav.Navigation.NavigationStack;
			var previous = stack.Count > 1 ? stack[stack.Count - 2] : null;
			Track(e.Page);
			if (IsShown(nav))
			{
				previous?.SendDisappearing();
				e.Page.SendAppearing();
			}
			Changed();
		}

		void OnPopped(object sender, NavigationEventArgs e)
		{
			var nav = (NavigationPage)sender;
			if (IsShown(nav))
			{
				e.Page.SendDisappearing();
				nav.CurrentPage?.SendAppearing();
			}
			Forget(e.Page);
			Changed();
		}

		void OnPoppedToRoot(object sender, NavigationEventArgs e)
		{
			var nav = (NavigationPage)sender;
			var popped = ((PoppedToRootEventArgs)e).PoppedPages.ToList();
			if (IsShown(nav))
			{
				foreach (var page in popped)
					page.SendDisappearing();
				nav.CurrentPage?.SendAppearing();
			}
			foreach (var page in popped)
				Forget(page);
			Changed();
		}

		void OnCurrentPageChanged(object sender, EventArgs e)
		{
			var multi = (MultiPage<Page>)sender;
			shownTabs.TryGetValue(multi, out var old);
			shownTabs[multi] = multi.CurrentPage;
			if (old != multi.CurrentPage && IsShown(multi))
			{
				old?.SendDisappearing();
				multi.CurrentPage?.SendAppearing();
			}
			Changed();
		}

		public IReadOnlyList<Page> ModalStack => modals.ToList();

		public IReadOnlyList<Page> NavigationStack => new List<Page>();

		public Task PushModalAsync(Page modal)
		{
			return PushModalAsync(modal, true);
		}

		/// <summary>
		/// The animated flag is ignored, and the returned task is already complete with the
		/// Appearing and Disappearing events raised; Xamarin.Forms on Android slides the modal page
		/// in when animated is true.
		/// </summary>
		public Task PushModalAsync(Page modal, bool animated)
		{
			var old = Top;
			modals.Add(modal);
			Track(modal);
			old?.SendDisappearing();
			modal.SendAppearing();
			Changed();
			return Task.CompletedTask;
		}

		public Task<Page> PopModalAsync()
		{
			return PopModalAsync(true);
		}

		/// <summary>
		/// As with the push, animated is ignored and the popped page comes back in an already
		/// finished task; Xamarin.Forms on Android animates the page out when animated is true.
		/// </summary>
		public Task<Page> PopModalAsync(bool animated)
		{
			var modal = modals[modals.Count - 1];
			modals.RemoveAt(modals.Count - 1);
			modal.SendDisappearing();
			Forget(modal);
			Top?.SendAppearing();
			Changed();
			return Task.FromResult(modal);
		}

		public void InsertPageBefore(Page page, Page before)
		{
			throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
		}

		public Task<Page> PopAsync()
		{
			return PopAsync(true);
		}

		public Task<Page> PopAsync(bool animated)
		{
			throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
		}

		public Task PopToRootAsync()
		{
			return PopToRootAsync(true);
		}

		public Task PopToRootAsync(bool animated)
		{
			throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
		}

		public Task PushAsync(Page page)
		{
			return PushAsync(page, true);
		}

		public Task PushAsync(Page page, bool animated)
		{
			throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
		}

		public void RemovePage(Page page)
		{
			throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
		}

		#endregion

		#region Dialogs

		void OnAlert(Page sender, AlertArguments arguments)
		{
			if (!attached.Contains(sender))
				return;
			dialogs.Add(arguments);
			Changed();
		}

		void OnActionSheet(Page sender, ActionSheetArguments arguments)
		{
			if (!attached.Contains(sender))
				return;
			dialogs.Add(arguments);
			Changed();
		}

		static IEnumerable<string> Choices(object dialog)
		{
			if (dialog is AlertArguments alert)
				return new[] { alert.Accept, alert.Cancel }.Where(b => b != null);
			var sheet = (ActionSheetArguments)dialog;
			return (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);
		}

		string Answer(string text)
		{
			if (dialogs.Count == 0)
				return "no dialog to answer";
			var dialog = dialogs[dialogs.Count - 1];
			var choices = Choices(dialog).ToList();
			var choice = choices.FirstOrDefault(c => string.Equals(c.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase));
			if (choice == null && int.TryParse(text, out int n) && n >= 1 && n <= choices.Count)
				choice = choices[n - 1];
			if (choice == null)
				return "no button '" + text + "'";
			dialogs.RemoveAt(dialogs.Count - 1);
			if (dialog is AlertArguments alert)
				alert.SetResult(choice == alert.Accept);
			else
				((ActionSheetArguments)dialog).SetResult(choice);
			return null;
		}

		void Dismiss()
		{
			var dialog = dialogs[dialogs.Count - 1];
			dialogs.RemoveAt(dialogs.Count - 1);
			if (dialog is AlertArguments alert)
				alert.SetResult(false);
			else
				((ActionSheetArguments)dialog).SetResult(null);
		}

		#endregion

		#region Text screen

		// Prints the screen once the current work on the UI thread is done, unless a typed
		// command is running (it prints the screen when it ends).
		void Changed()
		{
			dirty = true;
			if (flushPosted)
				return;
			flushPosted = true;
			UiThread.Current.Post(_ =>
			{
				flushPosted = false;
				if (dirty && !commandRunning && !IsFinished)
				{
					dirty = false;
					Print(Render());
				}
			}, null);
		}

		// The current page as text; also numbers its items for the commands (on the UI thread).
		public string Render()
		{
			if (!UiThread.Current.IsCurrent)
				return UiThread.Current.Invoke(Render);
			var sb = new StringBuilder();
			items = new List<object>();
			tabs = new List<Page>();
			tools = new List<ToolbarItem>();
			tabbed = null;
			var top = Top;
			if (top == null)
				return "(no page)";
			var chain = new List<Page>();
			for (var p = top; p != null; p = Child(p))
				chain.Add(p);
			var leaf = chain[chain.Count - 1];
			var titled = leaf;
			for (int i = 0; i < chain.Count - 1; i++)
				if (chain[i] is NavigationPage)
				{
					titled = chain[i + 1];
					break;
				}
			sb.Append("=== ").Append(titled.Title);
			if (modals.Count > 0)
				sb.Append(" (modal)");
			if (chain.Any(p => p.IsBusy))
				sb.Append(" (busy)");
			sb.AppendLine(" ===");
			foreach (var p in chain)
				tools.AddRange(p.ToolbarItems);
			if (tools.Count > 0)
				sb.AppendLine("toolbar: " + string.Join("  ", tools.Select((t, i) => "[" + (i + 1) + "] " + t.Text + (t.IsEnabled ? "" : " (disabled)"))));
			tabbed = chain.OfType<MultiPage<Page>>().LastOrDefault();
			if (tabbed != null)
			{
				tabs.AddRange(tabbed.Children);
				sb.AppendLine("tabs: " + string.Join("  ", tabs.Select((t, i) => "[" + (i + 1) + "] " + (t == tabbed.CurrentPage ? "*" + t.Title + "*" : t.Title))));
			}
			RenderElement(leaf, sb, "", false);
			if (dialogs.Count > 0)
			{
				var dialog = dialogs[dialogs.Count - 1];
				if (dialog is AlertArguments alert)
					sb.AppendLine("--- alert: " + alert.Title + " ---").AppendLine(alert.Message);
				else
					sb.AppendLine("--- choose: " + ((ActionSheetArguments)dialog).Title + " ---");
				sb.AppendLine("answer: " + string.Join(" | ", Choices(dialog)));
			}
			return sb.ToString().TrimEnd('\n', '\r');
		}

		void Number(object target, StringBuilder sb, string indent, string text)
		{
			items.Add(target);
			sb.Append(indent).Append('[').Append(items.Count).Append("] ").AppendLine(text);
		}

		static string Disabled(VisualElement element)
		{
			return element.IsEnabled ? "" : " (disabled)";
		}

		static bool IsTappable(Element element)
		{
			return element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
		}

		static string LabelText(Label label)
		{
			return label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
		}

		// The texts of the labels in an element, joined.
		static string Texts(Element element)
		{
			if (element is VisualElement ve && !ve.IsVisible)
				return "";
			if (element is Label label)
				return LabelText(label) ?? "";
			var controller = (IElementController)element;
			return string.Join(" | ", controller.LogicalChildren.Select(Texts).Where(t => t.Length > 0));
		}

		void RenderElement(Element element, StringBuilder sb, string indent, bool onlyControls)
		{
			if (element == null || (element is VisualElement ve && !ve.IsVisible))
				return;
			if (IsTappable(element) && !(element is Button))
			{
				Number(element, sb, indent, Texts(element) + " (tap)");
				return;
			}
			switch (element)
			{
				case ContentPage page:
					RenderElement(page.Content, sb, indent, onlyControls);
					return;
				case Label label:
					var text = LabelText(label);
					if (!onlyControls && !string.IsNullOrEmpty(text))
						sb.Append(indent).AppendLine(text);
					return;
				case Entry entry:
					Number(entry, sb, indent, "entry" + (string.IsNullOrEmpty(entry.Placeholder) ? "" : " (" + entry.Placeholder + ")") + ": " + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text) + Disabled(entry));
					return;
				case Editor editor:
					Number(editor, sb, indent, "editor: " + editor.Text + Disabled(editor));
					return;
				case Button button:
					Number(button, sb, indent, "[ " + button.Text + " ]" + Disabled(button));
					return;
				case Switch sw:
					Number(sw, sb, indent, "switch: " + (sw.IsToggled ? "on" : "off") + Disabled(sw));
					return;
				case CheckBox box:
					Number(box, sb, indent, (box.IsChecked ? "[x]" : "[ ]") + Disabled(box));
					return;
				case RadioButton radio:
					Number(radio, sb, indent, (radio.IsChecked ? "(o) " : "( ) ") + radio.Content + Disabled(radio));
					return;
				case Picker picker:
					var choices = string.Join(", ", picker.Items.Select((s, i) => i + ": " + s));
					Number(picker, sb, indent, "picker" + (string.IsNullOrEmpty(picker.Title) ? "" : " (" + picker.Title + ")") + ": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-") + "  {" + choices + "}" + Disabled(picker));
					return;
				case Slider slider:
					Number(slider, sb, indent, "slider: " + slider.Value.ToString(CultureInfo.InvariantCulture) + " (" + slider.Minimum.ToString(CultureInfo.InvariantCulture) + ".." + slider.Maximum.ToString(CultureInfo.InvariantCulture) + ")" + Disabled(slider));
					return;
				case ActivityIndicator indicator:
					if (indicator.IsRunning && !onlyControls)
						sb.Append(indent).AppendLine("(working...)");
					return;
				case ProgressBar bar:
					if (!onlyControls)
						sb.Append(indent).AppendLine("progress: " + Math.Round(bar.Progress * 100) + "%");
					return;
				case NativeViewWrapper wrapper:
					if (wrapper.NativeView.DrawCount == 0)
						wrapper.LayoutNativeView();
					Number(wrapper, sb, indent, wrapper.NativeView.GetType().Name + " " + wrapper.NativeView.Width + "x" + wrapper.NativeView.Height + " px, drawn " + wrapper.NativeView.DrawCount + "x");
					return;
				case ListView list:
					RenderList(list, sb, indent);
					return;
				case TableView table:
					RenderTable(table, sb, indent);
					return;
				case Grid grid:
					foreach (var child in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn))
						RenderElement(child, sb, indent, onlyControls);
					return;
			}
			foreach (var child in ((IElementController)element).LogicalChildren)
				RenderElement(child, sb, indent, onlyControls);
		}

		void RenderList(ListView list, StringBuilder sb, string indent)
		{
			var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
			if (list.Header is string header)
				sb.Append(indent).AppendLine(header);
			else if (list.Header is View headerView)
				RenderElement(headerView, sb, indent, false);
			for (int i = 0; i < cells.Count; i++)
			{
				var cell = cells[i];
				Number(new Row(list, null, 0, i, cell), sb, indent, "> " + CellText(cell) + (list.SelectedItem != null && list.SelectedItem == cell.BindingContext ? " *" : ""));
				if (cell is ViewCell viewCell)
					RenderElement(viewCell.View, sb, indent + "    ", true);
			}
		}

		void RenderTable(TableView table, StringBuilder sb, string indent)
		{
			var model = ((ITableViewController)table).Model;
			for (int s = 0; s < model.GetSectionCount(); s++)
			{
				var title = model.GetSectionTitle(s);
				if (!string.IsNullOrEmpty(title))
					sb.Append(indent).AppendLine("-- " + title + " --");
				for (int r = 0; r < model.GetRowCount(s); r++)
				{
					var cell = model.GetCell(s, r);
					if (cell is ViewCell viewCell)
						RenderElement(viewCell.View, sb, indent, false);
					else if (cell is SwitchCell switchCell)
						Number(switchCell, sb, indent, switchCell.Text + ": " + (switchCell.On ? "on" : "off"));
					else if (cell is EntryCell entryCell)
						Number(entryCell, sb, indent, entryCell.Label + ": " + entryCell.Text);
					else
						Number(new Row(null, model, s, r, cell), sb, indent, "> " + CellText(cell));
				}
			}
		}

		static string CellText(Cell cell)
		{
			switch (cell)
			{
				case TextCell text:
					return text.Text + (string.IsNullOrEmpty(text.Detail) ? "" : " - " + text.Detail);
				case SwitchCell sw:
					return sw.Text + ": " + (sw.On ? "on" : "off");
				case EntryCell entry:
					return entry.Label + ": " + entry.Text;
				case ViewCell view:
					return Texts(view.View);
			}
			return cell.ToString();
		}

		class Row
		{
			public Row(ListView list, ITableModel table, int section, int index, Cell cell)
			{
				List = list;
				Table = table;
				Section = section;
				Index = index;
				Cell = cell;
			}

			public ListView List;
			public ITableModel Table;
			public int Section;
			public int Index;
			public Cell Cell;
		}

		#endregion

		#region Commands

		// Runs one typed command on the UI thread, waits until the UI thread is idle and prints
		// the result and the screen. False once the run is over.
		public bool Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0)
				return !IsFinished;
			var parts = line.Split(new[] { ' ' }, 2);
			var verb = parts[0].ToLowerInvariant();
			var rest = parts.Length > 1 ? parts[1] : "";
			if (verb == "quit" || verb == "exit")
			{
				Finish();
				return false;
			}
			if (verb == "wait")
			{
				var waited = Wait(rest);
				Print(IsFinished ? waited : waited + Environment.NewLine + Render());
				return !IsFinished;
			}
			commandRunning = true;
			try
			{
				string message;
				try
				{
					message = UiThread.Current.Invoke(() =>
					{
						Render();
						return Perform(verb, rest);
					});
				}
				catch (Exception e)
				{
					message = "!! " + e;
				}
				UiThread.Current.WaitIdle();
				if (IsFinished)
				{
					if (message != null)
						Print(message);
					return false;
				}
				var screen = UiThread.Current.Invoke(() =>
				{
					dirty = false;
					return Render();
				});
				Print((message != null ? message + Environment.NewLine : "") + screen);
			}
			finally
			{
				commandRunning = false;
			}
			return !IsFinished;
		}

		string Wait(string what)
		{
			if (double.TryParse(what, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
			{
				Finished.WaitOne(TimeSpan.FromSeconds(seconds));
				return "(waited " + what + " s)";
			}
			var until = DateTime.UtcNow.AddSeconds(WaitTimeout);
			while (DateTime.UtcNow < until && !IsFinished)
			{
				UiThread.Current.WaitIdle(1000);
				if (UiThread.Current.Invoke(() => Render()).IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0)
					return "(shown: " + what + ")";
				Finished.WaitOne(100);
			}
			return "(not shown after " + WaitTimeout + " s: " + what + ")";
		}

		object Item(string number, out string error)
		{
			error = null;
			if (int.TryParse(number, out int n) && n >= 1 && n <= items.Count)
				return items[n - 1];
			error = "no item " + number;
			return null;
		}

		string Perform(string verb, string rest)
		{
			var args = rest.Split(new[] { ' ' }, 2);
			string error;
			object item;
			switch (verb)
			{
				case "show":
					return null;
				case "help":
					return Help;
				case "answer":
					return Answer(rest);
				case "back":
					if (dialogs.Count > 0)
						Dismiss();
					else if (Top == null || !Top.SendBackButtonPressed())
						activity.Finish();
					return null;
			}
			if (dialogs.Count > 0)
				return "a dialog is open: answer it or go back";
			switch (verb)
			{
				case "tab":
					if (!int.TryParse(rest, out int tab) || tab < 1 || tab > tabs.Count)
						return "no tab " + rest;
					tabbed.CurrentPage = tabs[tab - 1];
					return null;
				case "tool":
					if (!int.TryParse(rest, out int tool) || tool < 1 || tool > tools.Count)
						return "no toolbar item " + rest;
					if (!tools[tool - 1].IsEnabled)
						return "toolbar item " + rest + " is disabled";
					((IMenuItemController)tools[tool - 1]).Activate();
					return null;
				case "tap":
					item = Item(args[0], out error);
					if (item == null)
						return error;
					if (item is VisualElement tapped && !tapped.IsEnabled)
						return "item " + args[0] + " is disabled";
					switch (item)
					{
						case Button button:
							button.SendClicked();
							return null;
						case RadioButton radio:
							radio.IsChecked = true;
							return null;
						case Switch _:
						case CheckBox _:
						case SwitchCell _:
							return Perform("toggle", rest);
						case Row _:
							return Perform("row", rest);
						case View view when IsTappable(view):
							foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
								recognizer.SendTapped(view);
							return null;
					}
					return "item " + args[0] + " cannot be tapped";
				case "text":
					item = Item(args[0], out error);
					if (item == null)
						return error;
					var value = args.Length > 1 ? args[1] : "";
					switch (item)
					{
						case VisualElement disabled when !disabled.IsEnabled:
							return "item " + args[0] + " is disabled";
						case Entry entry:
							// The whole value arrives as one Text change, followed at once by
							// Completed; on Android Text changes with each key typed, and
							// Completed comes only when the keyboard's action key is pressed.
							entry.Text = value;
							entry.SendCompleted();
							return null;
						case Editor editor:
							editor.Text = value;
							return null;
						case EntryCell entryCell:
							entryCell.Text = value;
							return null;
						case Slider slider:
							slider.Value = double.Parse(value, CultureInfo.InvariantCulture);
							return null;
					}
					return "item " + args[0] + " takes no text";
				case "pick":
					item = Item(args[0], out error);
					if (item == null)
						return error;
					if (!(item is Picker picker))
						return "item " + args[0] + " is no picker";
					if (!picker.IsEnabled)
						return "item " + args[0] + " is disabled";
					if (args.Length < 2 || !int.TryParse(args[1], out int index) || index < 0 || index >= picker.Items.Count)
						return "no choice " + (args.Length > 1 ? args[1] : "") + " in picker " + args[0];
					// The index is set directly, with no list shown; on Android the picker opens a
					// dialog and sets the index only when a choice is confirmed there.
					picker.SelectedIndex = index;
					return null;
				case "toggle":
					item = Item(args[0], out error);
					if (item == null)
						return error;
					if (item is VisualElement off && !off.IsEnabled)
						return "item " + args[0] + " is disabled";
					switch (item)
					{
						case Switch sw:
							sw.IsToggled = !sw.IsToggled;
							return null;
						case CheckBox box:
							box.IsChecked = !box.IsChecked;
							return null;
						case RadioButton radio:
							radio.IsChecked = true;
							return null;
						case SwitchCell cell:
							cell.On = !cell.On;
							return null;
					}
					return "item " + args[0] + " cannot be toggled";
				case "touch":
					item = Item(args[0], out error);
					if (item == null)
						return error;
					var point = args.Length > 1 ? args[1].Split(' ') : new string[0];
					if (!(item is NativeViewWrapper touched) || point.Length != 2
						|| !float.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
						|| !float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
						return "touch takes a chart and a point: touch N X Y";
					// A finger put down and lifted at one point, in the view's pixels.
					touched.NativeView.DispatchTouchEvent(new global::Android.Views.MotionEvent(global::Android.Views.MotionEventActions.Down, new[] { x }, new[] { y }));
					touched.NativeView.DispatchTouchEvent(new global::Android.Views.MotionEvent(global::Android.Views.MotionEventActions.Up, new[] { x }, new[] { y }));
					return null;
				case "row":
					item = Item(args[0], out error);
					if (item == null)
						return error;
					if (!(item is Row row))
						return "item " + args[0] + " is no row";
					if (row.List != null)
						row.List.NotifyRowTapped(row.Index, row.Cell);
					else
						row.Table.RowSelected(row.Section, row.Index);
					return null;
			}
			return "unknown command '" + verb + "'; " + Help;
		}

		// Reads commands until quit, the end of the input or the end of the app.
		public void Run()
		{
			UiThread.Current.WaitIdle();
			var input = Input ?? System.Console.In;
			var lines = new System.Collections.Concurrent.BlockingCollection<string>();
			var reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true, Name = "input" };
			reader.Start();
			bool echo = Input != null || System.Console.IsInputRedirected;
			while (!IsFinished)
			{
				if (!lines.TryTake(out string line, 100))
				{
					if (lines.IsCompleted)
						break;
					continue;
				}
				if (echo)
					Print("> " + line);
				if (!Execute(line))
					break;
			}
			UiThread.Current.WaitIdle();
			Finish();
		}

		#endregion
	}
}
