#pragma warning disable 1591

namespace SelraRa.Droid {
	
	
	/// <summary>
	/// Отображает сведения о соответствующих ресурсах. Не предназначено для изменения вручную.
	/// </summary>
	public partial class Resource {
		
		/// <summary>Fields for style resources.</summary>
		public partial class Style {
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
