// The host's part, not a phone API: the page shown, as text — each element's type, x:Name, text, items (as their
// template shows them) and state, the handler an unnamed element's XAML wires, indented by depth (collapsed elements
// without their children) — and its app bar; and the element a user's command names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
	public static class HostScreen
	{
		static readonly string[] Texts = { "Title", "Header", "Text", "Content" };

		public static string Describe(PhoneApplicationPage page)
		{
			var text = new StringBuilder();
			Describe(page, 0, text);
			if (page.ApplicationBar is ApplicationBar bar && bar.IsVisible)
			{
				for (int i = 0; i < bar.Buttons.Count; i++)
					text.AppendLine($"appbar {i}: {bar.Buttons[i].Text}{(bar.Buttons[i].IsEnabled ? "" : " (disabled)")}");
				for (int i = 0; i < bar.MenuItems.Count; i++)
					text.AppendLine($"menu {i}: {bar.MenuItems[i].Text}{(bar.MenuItems[i].IsEnabled ? "" : " (disabled)")}");
			}
			return text.ToString();
		}

		/// <summary>The element named NAME (x:Name), CONTROL.NAME inside a user control, or the first shown one whose text or wired handler is NAME.</summary>
		public static object Find(FrameworkElement root, string name)
		{
			int dot = name.IndexOf('.');
			return root.FindName(name) ?? Shown(root, name)
				?? (dot > 0 && root.FindName(name.Substring(0, dot)) is FrameworkElement control ? Find(control, name.Substring(dot + 1)) : null);
		}

		/// <summary>Whether the element is in the tree below root with nothing collapsed on the way.</summary>
		public static bool IsShown(FrameworkElement e, FrameworkElement root)
		{
			for (; e != null && e.Visibility != Visibility.Collapsed; e = e.Parent)
				if (e == root)
					return true;
			return false;
		}

		static FrameworkElement Shown(FrameworkElement e, string name)
		{
			if (e.Visibility == Visibility.Collapsed)
				return null;
			if (Texts.Any(p => Text(e, p) == name) || Handlers(e).Contains(name))
				return e;
			return e.LogicalChildren.Select(child => Shown(child, name)).FirstOrDefault(found => found != null);
		}

		static string Text(object e, string property)
		{
			object value = e.GetType().GetProperty(property)?.GetValue(e);
			return value == null || value is UIElement ? null : value.ToString();
		}

		// The page's or user control's methods wired to the element's events.
		static IEnumerable<string> Handlers(FrameworkElement e)
		{
			for (Type t = e.GetType(); t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue(e) is Delegate d)
						foreach (Delegate h in d.GetInvocationList())
							if (h.Target is UserControl)
								yield return h.Method.Name;
		}

		// The texts the item template's TextBlocks and TextBoxes bind, or the picker's display member, else the item's name or the item itself.
		static string ItemText(ItemsControl items, object item)
		{
			string member = (items as ListPicker)?.DisplayMemberPath;
			IEnumerable<string> paths = !string.IsNullOrEmpty(member) ? new[] { member } : items.ItemTemplate?.Xaml.Descendants()
				.Where(x => (x.Name.LocalName == "TextBlock" || x.Name.LocalName == "TextBox") && ((string)x.Attribute("Text") ?? "").StartsWith("{Binding"))
				.Select(x => Regex.Match((string)x.Attribute("Text"), @"^\{Binding\s*(?:Path=)?([\w.]*)").Groups[1].Value) ?? new string[0];
			var shown = new List<string>();
			foreach (string path in paths)
			{
				object value = item;
				foreach (string part in path.Split('.', StringSplitOptions.RemoveEmptyEntries))
					value = value?.GetType().GetProperty(part)?.GetValue(value);
				if (value != null && value.ToString().Length > 0)
					shown.Add(value.ToString());
			}
			return shown.Count > 0 ? string.Join(" · ", shown) : (item.GetType().GetProperty("Name")?.GetValue(item) ?? item).ToString();
		}

		static void Describe(FrameworkElement e, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).Append(e.GetType().Name);
			if (!string.IsNullOrEmpty(e.Name))
				text.Append(" #").Append(e.Name);
			foreach (string property in Texts)
				if (!string.IsNullOrEmpty(Text(e, property)))
					text.Append($" {property}=\"{Text(e, property)}\"");
			if (depth > 0 && string.IsNullOrEmpty(e.Name) && Handlers(e).Any())
				text.Append(" on ").Append(string.Join(" ", Handlers(e).Distinct()));
			// A browser shows its address, or else the start of the HTML it was given.
			if (e is WebBrowser browser && browser.Source != null)
				text.Append($" Source=\"{browser.Source}\"");
			else if (e is WebBrowser page && !string.IsNullOrEmpty(page.Html))
			{
				string html = Regex.Replace(page.Html, @"\s+", " ");
				text.Append($" Html=\"{html.Substring(0, Math.Min(html.Length, 200))}\"");
			}
			if (e is ListPicker picker && picker.SelectedItem != null)
				text.Append($" Selected=\"{(picker.SelectedItem is UIElement ? Text(picker.SelectedItem, "Content") : ItemText(picker, picker.SelectedItem))}\"");
			if (e is Control c && !c.IsEnabled)
				text.Append(" (disabled)");
			if (e.GetType().GetProperty("IsChecked")?.GetValue(e) is bool check)
				text.Append(check ? " [x]" : " [ ]");
			if (e.Visibility == Visibility.Collapsed)
			{
				text.AppendLine(" (collapsed)");
				return;
			}
			text.AppendLine();
			if (e is ItemsControl items)
			{
				int index = 0;
				foreach (object item in (IEnumerable)items.ItemsSource ?? items.Items)
					if (!(item is UIElement))
						text.Append(' ', depth * 2 + 2).AppendLine($"[{index++}] {ItemText(items, item)}");
			}
			foreach (FrameworkElement child in e.LogicalChildren)
				Describe(child, depth + 1, text);
		}
	}
}
