/*
 * List entry whose ToString gives its label, carrying any value.
 */
namespace TalbeNia.View {
	public class ComboboxItem {
		public string Text { get; set; }
		public object Value { get; set; }

		public override string ToString() {
			return Text;
		}
	}
}
