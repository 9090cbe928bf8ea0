/*
 * Shows the files of one local folder as a grid of thumbnails with check boxes, and sends the
 * ticked ones for upload into an album chosen by the user. GetMyPictures lists and sorts the
 * folder, builds a PictureBox and CheckBox pair per file with a shared placeholder image, and
 * starts a BitmapResizer that calls back with real thumbnails. PhotoPanelView drives layout and
 * highlighting through the ShowThumbs, HighlightThumb and ThumbClick delegates. Selection lives in
 * the check boxes, selectedIndices and selectedCount, and every handler that changes one updates
 * the others. Upload runs PrepareUpload, then a second resizer, then ResizeBitmapCallback to pick
 * an album, then aar.NewRequest; per-photo results come back through UploadPhotoCallback into
 * UploadPhotosComplete. A registry key keeps the current folder and the last album id between
 * runs.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Facebook.Components;
using Facebook.Entity;

namespace Snap2Face {
	public partial class BatchAddForm : System.Windows.Forms.Form {
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemUpload;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.Label labelNumSelected;
		private System.Windows.Forms.Label labelPhotoNum;
		private System.Windows.Forms.Label labelFolderName;
		private System.Windows.Forms.MenuItem menuItemChangeFolder;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.PictureBox pictureBoxFrame;
		private System.Windows.Forms.MenuItem menuItemSeparator1;
		private System.Windows.Forms.MenuItem menuItemSelectAll;
		private System.Windows.Forms.MenuItem menuItemClearAll;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		/// <summary>
		/// Owning form; most shared state is read through it, and this form shows it and hides
		/// itself whenever it finishes.
		/// </summary>
		private MainForm parentForm;
		/// <summary>
		/// Same object as this; UploadPhotoCallback uses it as the Invoke target so
		/// UploadPhotosComplete runs on the thread that owns the form.
		/// </summary>
		private System.Windows.Forms.Form thisForm;
		private PhotoPanelView photoPanel;
		/// <summary>
		/// Starts at 0x0, so the first OnResize always lays out; later resizes to an unchanged size
		/// return at once.
		/// </summary>
		private System.Drawing.Size lastClientSize;
		private ZoomAnimatedEffect zoomEffect;
		private MoveAnimatedEffect moveEffect;
		/// <summary>
		/// thumbs and checkBoxes are parallel: entry i of each belongs to files[i] in sorted order.
		/// </summary>
		private Collection<PictureBox> thumbs;
		private Collection<CheckBox> checkBoxes;
		/// <summary>
		/// Indexes into thumbs/checkBoxes in the order they were ticked; selectedCount is kept
		/// equal to its length by each selection path.
		/// </summary>
		private Collection<int> selectedIndices;
		/// <summary>
		/// FileInfo entries of the current folder, sorted by fileComparer and rebuilt on each
		/// successful folder load.
		/// </summary>
		private ArrayList files;
		private IComparer fileComparer;
        public  System.Collections.ObjectModel.Collection<Facebook.Entity.Album> albums;
		private ArrayList selectedFiles;
		/// <summary>
		/// Resized files handed back by the upload resizer; progress and retry in
		/// UploadPhotosComplete count against this list.
		/// </summary>
		private System.Collections.ObjectModel.Collection<FileInfo> uploadFiles;
		private WaitControl waitControl;
		private UploadPhotosCompleteDelegate uploadPhotosCompleteHandler;
		/// <summary>
		/// Shared by every thumbnail until its own image arrives, so it is never disposed along
		/// with a thumbnail.
		/// </summary>
		private System.Drawing.Bitmap placeholderBitmap;
		/// <summary>
		/// The thumbnail job for the folder now shown; a new folder load stops it and replaces it.
		/// </summary>
		private BitmapResizer bitmapResizer;
		private System.ComponentModel.IContainer components = null;

		private string lastAlbumId = null;
		/// <summary>
		/// Index into albums picked in the target dialog; -1 until one is picked.
		/// </summary>
		private int selectedAlbumIndex = -1;
		private int photoCount = 0;
		private int selectedCount = 0;
		private int photosToUpload = 0;
		/// <summary>
		/// Thumbnail enlarged by the last highlight, shrunk back at the next one; -1 means none and
		/// is restored on each folder load because old indexes no longer apply.
		/// </summary>
		private int prevHighlightIndex = -1;

		private string currentFolder = b.ab("XABNAHkAIABEAG8AYwB1AG0AZQBuAHQAcwBcAE0AeQAgAFAAaQBjAHQAdQByAGUAcwA=");
		/// <summary>
		/// Number of photos confirmed so far in the running upload, set to index + 1 by each
		/// success and reset to 0 at the end or after an error.
		/// </summary>
		private int uploadedCount = 0;

		/// <summary>
		/// Lays out controls relative to ClientSize and wires the panel's delegates; the folder
		/// itself is read later, in the Load handler.
		/// </summary>
		public BatchAddForm (MainForm inParentForm) {
			InitializeComponent();

			parentForm = inParentForm;
			thisForm = this;

			// 0 below 480 pixels wide, 1 otherwise; heights are shifted left by it, so 20 becomes
			// 40 and 48 becomes 96 on wide screens.
			int scale = (ClientSize.Width < 480) ? 0 : 1;

			lastClientSize = new System.Drawing.Size(0, 0);

			ShowThumbsDelegate showThumbsHandler = new ShowThumbsDelegate(ShowThumbs);
			HighlightThumbDelegate highlightThumbHandler = new HighlightThumbDelegate(HighlightThumb);
			ThumbClickDelegate thumbClickHandler = new ThumbClickDelegate(ThumbClick);
			NudgePhotoDelegate nudgePhotoHandler = new NudgePhotoDelegate(NudgePhoto);

			// Sized to ring a highlighted thumbnail: the zoom grows a thumb to 76x57, leaving
			// (84-76)/2 = 4 and (65-57)/2 = 4 pixels of frame on each side.
			pictureBoxFrame.Size = new Size(84, 65);
			pictureBoxFrame.Visible = false;

			zoomEffect = new ZoomAnimatedEffect();
			moveEffect = new MoveAnimatedEffect();
			zoomEffect.StateChangedEvent += new AnimationStateChangedEventHandler(ZoomEffect_StateChanged);

			System.Drawing.Font font = new System.Drawing.Font(this.Font.Name, fontSize, System.Drawing.FontStyle.Regular);
			labelNumSelected.Font = font;
			labelPhotoNum.Font = font;
			labelFolderName.Font = font;

			// Two label rows: folder name across the top, then photo number in one third and
			// selection count in the rest; at 240 wide and scale 0 they are 238x20 at (1,0), 80x20
			// at (1,21) and 157x20 at (82,21).
			labelFolderName.Size = new System.Drawing.Size(ClientSize.Width - 2, 20 << scale);
			labelFolderName.Location = new System.Drawing.Point(1, 0);

			labelPhotoNum.Size = new System.Drawing.Size(ClientSize.Width / 3, 20 << scale);
			labelPhotoNum.Location = new System.Drawing.Point(1, labelFolderName.Location.Y + labelFolderName.Size.Height + 1);

			labelNumSelected.Size = new System.Drawing.Size(ClientSize.Width - labelPhotoNum.Size.Width - labelPhotoNum.Location.X - 2, labelPhotoNum.Size.Height);
			labelNumSelected.Location = new System.Drawing.Point(labelPhotoNum.Location.X + labelPhotoNum.Size.Width + 1, labelPhotoNum.Location.Y);

			uploadPhotosCompleteHandler = new UploadPhotosCompleteDelegate(UploadPhotosComplete);

			thumbs = new Collection<PictureBox>();
			checkBoxes = new Collection<CheckBox>();
			selectedIndices = new Collection<int>();

			// The comparer's order fixes the index of every thumbnail, check box and entry in
			// files.
			fileComparer = new SortByCreationTime();

			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			System.Reflection.AssemblyName assemblyName = assembly.GetName();
			// Placeholder image comes from a manifest resource whose name starts with the assembly
			// name.
			placeholderBitmap = new System.Drawing.Bitmap(assembly.GetManifestResourceStream(assemblyName.Name + b.ab("")));

			// The null slots leave those panel callbacks unset; NudgePhoto is passed but does
			// nothing.
			photoPanel = new PhotoPanelView(this, showThumbsHandler, highlightThumbHandler, thumbClickHandler, null, null, nudgePhotoHandler, null, FormType.BatchAddForm, fontSize);
			photoPanel.SetItemSize(new Size(64, 48));
			// Panel starts below the two label rows (48 or 96 pixels down) and fills the rest of
			// the client area.
			photoPanel.Bounds = new System.Drawing.Rectangle(0, 48 << scale, ClientSize.Width, ClientSize.Height - (48 << scale));

            albums = new System.Collections.ObjectModel.Collection<Facebook.Entity.Album>();

			waitControl = new WaitControl();
			waitControl.Size = new System.Drawing.Size(200 << scale, 75 << scale);
			// Centred in the client area; OnResize recentres it on each size change.
			waitControl.Location = new System.Drawing.Point((ClientSize.Width - waitControl.Size.Width) / 2, (ClientSize.Height - waitControl.Size.Height) / 2);
			this.Controls.Add(waitControl);
		}

		protected override void Dispose( bool disposing ) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The constructor and OnResize overwrite the label sizes and positions and the frame size
		/// set here.
		/// </summary>
		private void InitializeComponent() {
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemUpload = new System.Windows.Forms.MenuItem();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItemClearAll = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuItemChangeFolder = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.labelNumSelected = new System.Windows.Forms.Label();
			this.labelPhotoNum = new System.Windows.Forms.Label();
			this.labelFolderName = new System.Windows.Forms.Label();
			this.pictureBoxFrame = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemUpload);
			this.mainMenu.MenuItems.Add(this.menuItemMenu);
			// 
			// menuItemUpload
			// 
			this.menuItemUpload.Text = b.ab("QQBkAGQAIABTAGUAbABlAGMAdABlAGQA");
			this.menuItemUpload.Click += new System.EventHandler(this.menuItemUpload_Click);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add(this.menuItemSelectAll);
			this.menuItemMenu.MenuItems.Add(this.menuItemClearAll);
			this.menuItemMenu.MenuItems.Add(this.menuItemSeparator1);
			this.menuItemMenu.MenuItems.Add(this.menuItemChangeFolder);
			this.menuItemMenu.MenuItems.Add(this.menuItemSeparator2);
			this.menuItemMenu.MenuItems.Add(this.menuItemCancel);
			this.menuItemMenu.Text = b.ab("TQBlAG4AdQA=");
			this.menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
			// 
			// menuItemSelectAll
			// 
			this.menuItemSelectAll.Text = b.ab("");
			this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
			// 
			// menuItemClearAll
			// 
			this.menuItemClearAll.Text = b.ab("");
			this.menuItemClearAll.Click += new System.EventHandler(this.menuItemClearAll_Click);
			// 
			// menuItemSeparator1
			// 
			this.menuItemSeparator1.Text = b.ab("LQA=");
			// 
			// menuItemChangeFolder
			// 
			this.menuItemChangeFolder.Text = b.ab("QwBoAGEAbgBnAGUAIABGAG8AbABkAGUAcgA=");
			this.menuItemChangeFolder.Click += new System.EventHandler(this.menuItemChangeFolder_Click);
			// 
			// menuItemSeparator2
			// 
			this.menuItemSeparator2.Text = b.ab("LQA=");
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = b.ab("");
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// labelNumSelected
			// 
			this.labelNumSelected.BackColor = System.Drawing.Color.Blue;
			this.labelNumSelected.ForeColor = System.Drawing.SystemColors.Window;
			this.labelNumSelected.Location = new System.Drawing.Point(101, 31);
			this.labelNumSelected.Name = b.ab("bABhAGIAZQBsAE4AdQBtAFMAZQBsAGUAYwB0AGUAZAA=");
			this.labelNumSelected.Size = new System.Drawing.Size(95, 18);
			this.labelNumSelected.Text = b.ab("MAAgAHAAaABvAHQAbwAgAHMAZQBsAGUAYwB0AGUAZAA=");
			this.labelNumSelected.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelPhotoNum
			// 
			this.labelPhotoNum.BackColor = System.Drawing.Color.Blue;
			this.labelPhotoNum.ForeColor = System.Drawing.SystemColors.Window;
			this.labelPhotoNum.Location = new System.Drawing.Point(0, 31);
			this.labelPhotoNum.Name = b.ab("bABhAGIAZQBsAFAAaABvAHQAbwBOAHUAbQA=");
			this.labelPhotoNum.Size = new System.Drawing.Size(95, 18);
			this.labelPhotoNum.Text = b.ab("UABoAG8AdABvACAAMAAgAG8AZgAgADAA");
			this.labelPhotoNum.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelFolderName
			// 
			this.labelFolderName.BackColor = System.Drawing.Color.Blue;
			this.labelFolderName.ForeColor = System.Drawing.SystemColors.Window;
			this.labelFolderName.Location = new System.Drawing.Point(39, 0);
			this.labelFolderName.Name = b.ab("bABhAGIAZQBsAEYAbwBsAGQAZQByAE4AYQBtAGUA");
			this.labelFolderName.Size = new System.Drawing.Size(95, 18);
			this.labelFolderName.Text = b.ab("TwB3AG4AZQByACAATgBhAG0AZQA=");
			this.labelFolderName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pictureBoxFrame
			// 
			this.pictureBoxFrame.BackColor = System.Drawing.Color.Black;
			this.pictureBoxFrame.Location = new System.Drawing.Point(3, 80);
			this.pictureBoxFrame.Name = b.ab("cABpAGMAdAB1AHIAZQBCAG8AeABGAHIAYQBtAGUA");
			this.pictureBoxFrame.Size = new System.Drawing.Size(100, 50);
			this.pictureBoxFrame.Visible = false;
			// 
			// BatchAddForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.pictureBoxFrame);
			this.Controls.Add(this.labelFolderName);
			this.Controls.Add(this.labelPhotoNum);
			this.Controls.Add(this.labelNumSelected);
			this.Menu = this.mainMenu;
			this.Name = b.ab("QgBhAHQAYwBoAEEAZABkAEYAbwByAG0A");
			this.Text = b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEEAZABkACAAUABoAG8AdABvAF0A");
			this.Load += new System.EventHandler(this.BatchAddForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Recomputes the same layout as the constructor and then reloads the folder, because
		/// thumbnail positions come from the panel bounds; a resize to a new size therefore clears
		/// the selection and restarts thumbnail loading.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			if (lastClientSize == ClientSize) return;
			lastClientSize = ClientSize;

			int scale = (ClientSize.Width < 480) ? 0 : 1;

			// Any exception stops the remaining steps and is swallowed.
			try {
				labelFolderName.Size= new System.Drawing.Size(ClientSize.Width - 2, 20 << scale);
				labelPhotoNum.Size = new System.Drawing.Size(ClientSize.Width / 3, 20 << scale);
				labelNumSelected.Size = new System.Drawing.Size(ClientSize.Width - labelPhotoNum.Size.Width - labelPhotoNum.Location.X - 2, labelPhotoNum.Size.Height);

				photoPanel.SetItemSize(new Size(64, 48));
				photoPanel.Bounds = new System.Drawing.Rectangle(0, 48 << scale, ClientSize.Width, ClientSize.Height - (48 << scale));
				// The result is ignored here; a failed reload leaves the grid empty.
				GetMyPictures(currentFolder);

				waitControl.Size = new System.Drawing.Size(200 << scale, 75 << scale);
				waitControl.Location = new System.Drawing.Point((ClientSize.Width - waitControl.Size.Width) / 2, (ClientSize.Height - waitControl.Size.Height) / 2);
				// Thumbnails and boxes added after the wait control would otherwise be drawn over
				// it.
				waitControl.BringToFront();
			
			} catch {
			}
		}

		private void BatchAddForm_Load(object sender, EventArgs e) {
			// The folder saved by menuItemChangeFolder_Click is read back here; a missing value
			// keeps the default from the field initialiser.
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(b.ab("UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA"), true);
			try {
				currentFolder = (string)key.GetValue(b.ab("QwB1AHIAcgBGAG8AbABkAGUAcgA="), currentFolder);
			} catch {
				currentFolder = b.ab("XABNAHkAIABEAG8AYwB1AG0AZQBuAHQAcwBcAE0AeQAgAFAAaQBjAHQAdQByAGUAcwA=");
			}
			key.Close();

			// ChangeFolder returns the unchanged folder when cancelled, so this loop ends only
			// once a folder that can be listed is chosen.
			while (!GetMyPictures(currentFolder)) {
				MessageBox.Show(b.ab("QQBuACAAZQByAHIAbwByACAAbwBjAGMAdQByAGUAZAAgAHcAaABpAGwAZQAgAGEAYwBjAGUAcwBzAGkAbgBnACAAZgBvAGwAZABlAHIAIAA=") + currentFolder.ToString(CultureInfo.InvariantCulture) + b.ab("LgAgAFAAbABlAGEAcwBlACAAYwBoAG8AbwBzAGUAIABhACAAZABpAGYAZgBlAHIAZQBuAHQAIABmAG8AbABkAGUAcgAuAA=="), b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA=="), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				currentFolder = ChangeFolder();
			}
		}

		/// <summary>
		/// Each of these forwards to the same-named member of parentForm; none keeps a value on
		/// this form.
		/// </summary>
		public bool ppc { get { return parentForm.ppc; } }
		public float fontSize { get { return parentForm.fontSize; } }
		public Facebook.Entity.User currUser { get { return parentForm.currUser; } set { parentForm.currUser = value; } }
		public Facebook.Entity.User me { get { return parentForm.me; } }
		public string appDir { get { return parentForm.appDir; } }
		public string cacheDir { get { return parentForm.cacheDir; } }
		public string ownerDir { get { return parentForm.ownerDir; } }
		public string userDir { get { return parentForm.userDir; } }
		public AsyncAPIRequest aar { get { return parentForm.aar; } }
		public FacebookService fs { get { return parentForm.fs; } }
		public Collection<User> friends { get { return parentForm.friends; } set { parentForm.friends = value; } }
		public AlbumsListForm alf { get { return parentForm.alf; } }

		/// <summary>
		/// Calls LoadMyAlbums on every read rather than caching, so ResizeBitmapCallback sees the
		/// list as it stands at that moment.
		/// </summary>
		public Collection<Album> myAlbums {
			get { return parentForm.LoadMyAlbums(); }
		}

		/// <summary>
		/// Returns false only when listing the folder throws, and by then the old thumbnails, boxes
		/// and selection are already gone. On success it builds one placeholder thumbnail and box
		/// per file, starts a fresh thumbnail job and tells the panel the new count.
		/// </summary>
		public bool GetMyPictures(string nf) {
			labelFolderName.Text = nf;
			labelNumSelected.Text = b.ab("");
			labelPhotoNum.Text = b.ab("UABoAG8AdABvACAAMAAgAG8AZgAgADAA");

			if (thumbs != null) {
				foreach(PictureBox thumb in thumbs) {
					// Disposing the shared placeholder here would break every other thumbnail and
					// later loads.
					if (thumb.Image != placeholderBitmap) thumb.Image.Dispose();
					thumb.Dispose();
				}
				thumbs.Clear();
			}

			if(checkBoxes != null) {
				foreach(CheckBox checkBox in checkBoxes) {
					checkBox.Dispose();
				}
				checkBoxes.Clear();
			}

			if(selectedIndices != null) {
				selectedIndices.Clear();
			}
			selectedCount = 0;

			try {
				DirectoryInfo dir = new DirectoryInfo(nf);
				FileInfo[] fileInfos = dir.GetFiles();

				files = new ArrayList();
				for (int i = 0; i < fileInfos.Length; i++) {
					files.Add(fileInfos[i]);
				}
				// Sorting before the controls are built makes list index, control index and
				// resizer index agree.
				files.Sort(fileComparer);

			} catch {
				return false;
			}

			int count = 0;

			Cursor.Current = Cursors.WaitCursor;
			foreach (FileInfo fi in files) {
				PictureBox pb = new PictureBox();
				CheckBox cb = new CheckBox();

				// Thumbnail clicks go to the panel, which calls back through the delegates given
				// in the constructor; check box clicks come to this form directly.
				pb.Click += new System.EventHandler(photoPanel.ClickHandler);

				pb.Image = placeholderBitmap;
				pb.Location = photoPanel.GetPhotoLocation(count);
				pb.Size = new System.Drawing.Size(64, 48);
				pb.SizeMode = PictureBoxSizeMode.StretchImage;
				pb.Visible = true;

				cb.Click += new System.EventHandler(this.ClickHandler);
				// Sits just inside the thumbnail's corner; ShowThumbs later puts it exactly at the
				// thumbnail's location.
				cb.Location = new System.Drawing.Point(pb.Location.X + 1, pb.Location.Y + 1);
				cb.Size = new System.Drawing.Size(16, 16);

				this.Controls.Add(pb);
				this.Controls.Add(cb);

				// Box is raised after the thumbnail so it is drawn on top.
				pb.BringToFront();
				cb.BringToFront();

				thumbs.Add(pb);
				checkBoxes.Add(cb);

				count++;
			}
			Cursor.Current = Cursors.Default;

			// The last folder's job is stopped, and a thumbnail it had already handed on is dropped.
			BitmapResizer resizer = null;
			// Each call makes a new BitmapResizer, so a reference comparison is enough; a bitmap
			// from an old job is disposed because no thumbnail will own it.
			GetThumbnailCallbackDelegate thumbnailHandler = delegate(int index, Bitmap bm) { if (resizer == bitmapResizer) GetThumbnailCallback(index, bm); else if (bm != null) bm.Dispose(); };

			if (bitmapResizer != null) bitmapResizer.Stop();
			// resizer is set before Start so callbacks for this folder pass the check from the
			// first thumbnail.
			bitmapResizer = resizer = new BitmapResizer(this, files, new Size(64, 48), thumbnailHandler);
			bitmapResizer.Start();
			prevHighlightIndex = -1;

			photoCount = count;
			photoPanel.UpdateVs(count);

			Cursor.Current = Cursors.Default;

			return true;
		}

		/// <summary>
		/// Finds the clicked box's index by scanning checkBoxes; the box has already toggled
		/// itself, so Checked is the new state. Ticking the third box adds 2; unticking removes the
		/// first 2 in the list.
		/// </summary>
		public void ClickHandler(object sender, EventArgs e) {
			int x = 0;
			foreach (CheckBox checkBox in checkBoxes) {
				if (checkBox == (CheckBox)sender) {
					if (((CheckBox)sender).Checked) {
						selectedIndices.Add(x);
						selectedCount++;
					} else {
						selectedIndices.Remove(x);
						selectedCount--;
					}
					break;
				}
				x++;
			}
			labelNumSelected.Text = selectedCount.ToString(CultureInfo.InvariantCulture) + b.ab("IABwAGgAbwB0AG8AcwAgAHMAZQBsAGUAYwB0AGUAZAA=");
		}

		/// <summary>
		/// A null bitmap leaves the placeholder in place; index follows files order because the
		/// same list was given to the resizer.
		/// </summary>
		public void GetThumbnailCallback(int index, Bitmap bm) {
			if (bm != null) {
				thumbs[index].Image = bm;
			}
		}

		/// <summary>
		/// Moves every thumbnail and box to the panel's position for its index, then centres the
		/// frame on the current thumbnail and raises frame, thumb and box in that order so the
		/// frame stays behind the thumb.
		/// </summary>
		public void ShowThumbs() {
			int i = 0;
			foreach (PictureBox thumb in thumbs) {
				thumb.Location = photoPanel.GetPhotoLocation(i); checkBoxes[i].Location = thumb.Location;
				i++;
			}

			// currPhotoIndex can be -1 or outside the loaded range, so the frame is moved only for
			// a valid index.
			if (photoPanel.currPhotoIndex >= 0 && photoPanel.currPhotoIndex < photoCount) {
				int centerX = thumbs[photoPanel.currPhotoIndex].Location.X + (thumbs[photoPanel.currPhotoIndex].Size.Width / 2);
				int centerY = thumbs[photoPanel.currPhotoIndex].Location.Y + (thumbs[photoPanel.currPhotoIndex].Size.Height / 2);
				pictureBoxFrame.Location = new Point(centerX - pictureBoxFrame.Size.Width / 2, centerY - pictureBoxFrame.Size.Height / 2);

				pictureBoxFrame.BringToFront();
				thumbs[photoPanel.currPhotoIndex].BringToFront();
				checkBoxes[photoPanel.currPhotoIndex].BringToFront();
			}
		}

		/// <summary>
		/// Updates the photo label with currPhotoIndex + 1 and photoCount, then zooms the current
		/// thumbnail only if it is at its normal 64x48 size: width 64 to 76 and height 48 to 76 *
		/// 48 / 64 = 57, keeping the 4:3 shape. The frame is hidden during the zoom and shown when
		/// the zoom's state changes.
		/// </summary>
		public void HighlightThumb() {
			if (photoCount > 0) {
				labelPhotoNum.Text = b.ab("UABoAG8AdABvACAA") + (1 + photoPanel.currPhotoIndex).ToString(CultureInfo.InvariantCulture) + b.ab("IABvAGYAIAA=") + photoCount.ToString(CultureInfo.InvariantCulture);

				thumbs[photoPanel.currPhotoIndex].BringToFront();
				checkBoxes[photoPanel.currPhotoIndex].BringToFront();

				if (thumbs[photoPanel.currPhotoIndex].Size == new Size(64, 48)) {
					pictureBoxFrame.Visible = false;

					zoomEffect.Zoom(thumbs[photoPanel.currPhotoIndex],
						64,
						thumbs[photoPanel.currPhotoIndex].Width + 12,
						48,
						(thumbs[photoPanel.currPhotoIndex].Width + 12) * 48/64,
						2,
						AnimatedMotions.UniformMotion);
				}

				// Restores the previously highlighted thumbnail to normal size and its panel
				// position.
				if (prevHighlightIndex >= 0) {
					thumbs[prevHighlightIndex].Size = new Size(64, 48);
					thumbs[prevHighlightIndex].Location = photoPanel.GetPhotoLocation(prevHighlightIndex);
				}
				prevHighlightIndex = photoPanel.currPhotoIndex;
			}
		}

		/// <summary>
		/// Toggles the current photo as if its box were clicked. Setting Checked in code raises no
		/// Click, so ClickHandler does not count the change a second time.
		/// </summary>
		public void ThumbClick() {
			if (photoPanel.currPhotoIndex >= 0 && photoPanel.currPhotoIndex < photoCount) {
				if (checkBoxes[photoPanel.currPhotoIndex].Checked) {
					checkBoxes[photoPanel.currPhotoIndex].Checked = false;
					selectedIndices.Remove(photoPanel.currPhotoIndex);
					selectedCount--;
				} else {
					checkBoxes[photoPanel.currPhotoIndex].Checked = true;
					selectedIndices.Add(photoPanel.currPhotoIndex);
					selectedCount++;
				}
				labelNumSelected.Text = selectedCount.ToString(CultureInfo.InvariantCulture) + b.ab("IABwAGgAbwB0AG8AcwAgAHMAZQBsAGUAYwB0AGUAZAA=");
			}
		}

		/// <summary>
		/// Passed to photoPanel as its nudge handler; nudges have no effect on this form.
		/// </summary>
		public void NudgePhoto(NudgeDirection nd) {
		}

		/// <summary>
		/// Centres the frame on the zoomed thumbnail and shows it. Example: a 76x57 thumb at
		/// (10,20) has centre (48,48), so the frame goes to (48-42, 48-32) = (6,16). Exceptions
		/// such as an out-of-range index are swallowed, but Stop still runs.
		/// </summary>
		private void ZoomEffect_StateChanged(object sender) {
			try {
				int centerX = thumbs[photoPanel.currPhotoIndex].Location.X + (thumbs[photoPanel.currPhotoIndex].Size.Width / 2);
				int centerY = thumbs[photoPanel.currPhotoIndex].Location.Y + (thumbs[photoPanel.currPhotoIndex].Size.Height / 2);
				pictureBoxFrame.Location = new Point(centerX - pictureBoxFrame.Size.Width / 2, centerY - pictureBoxFrame.Size.Height / 2);

			pictureBoxFrame.Visible = true;
				pictureBoxFrame.BringToFront();
				thumbs[photoPanel.currPhotoIndex].BringToFront();
				checkBoxes[photoPanel.currPhotoIndex].BringToFront();
			} catch {
			}
			zoomEffect.Stop();
		}

		/// <summary>
		/// Each of the four exception codes is reported as index -1; any other code passes the
		/// photo's index. Invoke waits until UploadPhotosComplete has run on the form's thread.
		/// </summary>
		public void UploadPhotoCallback(Album a, int index, AarResult ar) {
			if (ar.code == AarResultCode.ExceptionWeb) {
				thisForm.Invoke(uploadPhotosCompleteHandler, new object[2]{a, -1});
			} else if (ar.code == AarResultCode.ExceptionFacebook) {
				thisForm.Invoke(uploadPhotosCompleteHandler, new object[2]{a, -1});
			} else if (ar.code == AarResultCode.ExceptionAbort) {
				thisForm.Invoke(uploadPhotosCompleteHandler, new object[2]{a, -1});
			} else if (ar.code == AarResultCode.ExceptionUnknown) {
				thisForm.Invoke(uploadPhotosCompleteHandler, new object[2]{a, -1});
			} else {
				thisForm.Invoke(uploadPhotosCompleteHandler, new object[2]{a, index});
			}
		}

		/// <summary>
		/// Index -1 marks a failure. On success uploadedCount becomes index + 1: with 5 files,
		/// index 1 gives 2 and the progress shows 3 of 5; index 4 gives 5, which ends the upload.
		/// </summary>
		public void UploadPhotosComplete(Album a, int index) {
			if (index != -1 && a != null) {
				uploadedCount = index + 1;

				if (uploadedCount < uploadFiles.Count) {
					parentForm.wc.Show(b.ab("") + (uploadedCount + 1).ToString() + b.ab("IABvAGYAIAA=") + uploadFiles.Count.ToString());
					
				} else {
					uploadedCount = 0;
					parentForm.wc.Hide(b.ab(""));

					foreach (FileInfo fi in uploadFiles) {
						// After the last photo, deletes uploaded files whose names contain the
						// b.ab marker, ignoring case; failures to delete are ignored.
						if(fi.Name.IndexOf(b.ab("NABGAEIA"), 0, StringComparison.OrdinalIgnoreCase) != -1) {
							try {
								File.Delete(fi.FullName);
							} catch {
							}
						}
					}

					// With no usable cover id the whole album list is refreshed with true;
					// otherwise the album's size and date are updated locally and saved.
					if (a.CoverPhotoId == null || a.CoverPhotoId.Equals(b.ab("MAA=")) || a.CoverPhotoId.Equals("")) {
						alf.RefreshAlbumList(true);
					} else {
						a.Size += uploadFiles.Count;
						a.ModifiedDate = DateTime.Now;

						alf.SaveUploadedAlbum(a);

						alf.RefreshAlbumList(false);

						// Path of the album's folder under ownerDir; a marker file there is
						// removed once the upload completes.
						string albumDir = ownerDir + b.ab("XAA=") + a.OwnerUserId + b.ab("XAA=") + a.AlbumId + b.ab("");

						if (File.Exists(albumDir + b.ab("XABsAGEAcwB0AFUAcABkAGEAdABlAGQA"))) {
							File.Delete(albumDir + b.ab("XABsAGEAcwB0AFUAcABkAGEAdABlAGQA"));
						}
					}
				}
			} else if (a != null) {
				parentForm.wc.Hide(b.ab(""));

				// Photos confirmed before the error still count toward the album size.
				a.Size += uploadedCount;

				DialogResult result = MessageBox.Show(b.ab("QQBuACAAZQByAHIAbwByACAAbwBjAGMAdQByAGUAZAAgAHcAaABpAGwAZQAgAHUAcABsAG8AYQBkAGkAbgBnACAAcABoAG8AdABvAHMALgAgAA==") + uploadedCount.ToString() + b.ab("IABvAHUAdAAgAG8AZgAgAA==") + uploadFiles.Count.ToString() + b.ab("IABwAGgAbwB0AG8AcwAgAHcAZQByAGUAIAB1AHAAbABvAGEAZABlAGQALgAgAFIAZQB0AHIAeQAgAHIAZQBtAGEAaQBuAGkAbgBnACAAbwBuAGUAcwA/AA=="),
					b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA=="), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				if (result == DialogResult.Yes) {
					// Drops the already uploaded head of the list, last first so lower indexes
					// stay valid: with 5 files and 2 done, indexes 1 then 0 go and 3 remain, and
					// the new request numbers them from 0.
					for (int i = uploadedCount - 1; i >= 0; i--) {
						uploadFiles.RemoveAt(i);
					}
				
					UploadPhotoDelegate uploadHandler = new UploadPhotoDelegate(UploadPhotoCallback);
                    aar.NewRequest(APIReqType.UploadPhoto, uploadHandler, a, uploadFiles, "");
			
					parentForm.wc.Show(b.ab("") + uploadFiles.Count.ToString());
				}

				// Reset whether or not a retry starts, so the next callback counts from the start
				// of the trimmed list.
				uploadedCount = 0;
			}

			// Every path, including a null album, returns to the parent form.
			parentForm.Show();
			this.Hide();
		}

		/// <summary>
		/// ClearSelection runs after PrepareUpload has copied the chosen files, so the upload is
		/// unaffected; the selection is also cleared when PrepareUpload refuses more than 60.
		/// </summary>
		private void menuItemUpload_Click(object sender, EventArgs e) {
			PrepareUpload();
			ClearSelection();
		}

		private void menuItemCancel_Click(object sender, EventArgs e) {
			ClearSelection();
			parentForm.Show();
			this.Hide();
		}

		/// <summary>
		/// Closing is cancelled so the same form instance can be shown again; it is only hidden.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			e.Cancel = true;
			parentForm.Show();
			this.Hide();
		}

		/// <summary>
		/// More than 60 selected photos are refused with a message. Otherwise the files are copied
		/// in the order they were ticked, not folder order (Select All gives folder order), and
		/// resized to fit 604x604; ResizeBitmapCallback continues once resizing is done.
		/// </summary>
		private void PrepareUpload() {
			if (selectedIndices != null && selectedIndices.Count > 60) {
				MessageBox.Show(b.ab("SQBmACAAeQBvAHUAIABzAGUAbABlAGMAdAAgAG0AbwByAGUAIAB0AGgAYQBuACAANgAwACAAcABoAG8AdABvAHMALAAgAEYAYQBjAGUAYgBvAG8AawAgAGMAYQBuAG4AbwB0ACAAaABhAG4AZABsAGUAIABpAHQALgAgAFAAbABlAGEAcwBlACAAcgBlAGQAdQBjAGUAIAB0AGgAZQAgAG4AdQBtAGIAZQByACAAbwBmACAAcABoAG8AdABvAHMAIAB0AG8AIAB1AHAAbABvAGEAZAAuAA=="),
					b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA=="), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			} else {
				selectedFiles = new ArrayList();
				foreach (int index in selectedIndices) {
					selectedFiles.Add(files[index]);
				}

				photosToUpload = selectedFiles.Count;

				ResizeBitmapCallbackDelegate resizeHandler = new ResizeBitmapCallbackDelegate(ResizeBitmapCallback);

				BitmapResizer uploadResizer = new BitmapResizer(this, selectedFiles, new Size(604, 604), resizeHandler);
				uploadResizer.Start();

				waitControl.Show(b.ab("UAByAGUAcABhAHIAaQBuAGcAIABwAGgAbwB0AG8AcwAgAHQAbwAgAHUAcABsAG8AYQBkAA=="));
			}
		}

		/// <summary>
		/// Receives the resized files and picks the target album. With no albums, it offers to
		/// create one and uploads there; otherwise it repeats the target dialog until it is
		/// cancelled or the chosen album has room.
		/// </summary>
		public void ResizeBitmapCallback(Collection<FileInfo> fis) {
			waitControl.Hide(b.ab("UAByAGUAcABhAHIAaQBuAGcAIABwAGgAbwB0AG8AcwAgAHQAbwAgAHUAcABsAG8AYQBkAA=="));

			uploadFiles = fis;

			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(b.ab("UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA"), true);
			try {
				// A missing or unreadable value leaves no preselected album in the dialog.
				lastAlbumId = (string)key.GetValue(b.ab(""));
			} catch {
				lastAlbumId = null;
			}
			key.Close();

			albums = myAlbums;

			if (albums.Count == 0) {
				MessageBox.Show(b.ab("SQB0ACAAYQBwAHAAZQBhAHIAcwAgAHQAaABhAHQAIAB5AG8AdQAgAGMAdQByAHIAZQBuAHQAbAB5ACAAZABvAG4AJwB0ACAAaABhAHYAZQAgAGEAbgB5ACAAcABoAG8AdABvACAAYQBsAGIAdQBtAHMAIABvAG4AIABGAGEAYwBlAGIAbwBvAGsALgAgAFAAcgBlAHMAcwAgAE8ASwAgAHQAbwAgAGMAcgBlAGEAdABlACAAYQAgAG4AZQB3ACAAYQBsAGIAdQBtACwAIABhAG4AZAAgAHUAcABsAG8AYQBkACAAdABoAGUAcwBlACAAcABoAG8AdABvAHMAIAB0AG8AIAB0AGgAZQAgAGMAcgBlAGEAdABlAGQAIABhAGwAYgB1AG0ALgA="), b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEkAbgBmAG8AXQA="), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				AlbumPropertiesForm propertiesForm = new AlbumPropertiesForm(parentForm, null);

				if (propertiesForm.ShowDialog() == DialogResult.OK) {
					Album newAlbum = propertiesForm.GetCreatedAlbum();

					if (newAlbum != null) {
						alf.SaveCreatedAlbum(newAlbum);

						key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(b.ab("UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA"), true);
						key.SetValue(b.ab(""), newAlbum.AlbumId);
						key.Close();

						UploadPhotoDelegate uploadHandler = new UploadPhotoDelegate(UploadPhotoCallback);
                        aar.NewRequest(APIReqType.UploadPhoto, uploadHandler, newAlbum, uploadFiles, "");
						parentForm.wc.Show(b.ab("") + uploadFiles.Count.ToString());
						parentForm.Show();
						this.Hide();
					}
				} else {
					parentForm.Show();
					this.Hide();
				}
			} else {
				while (true) {
					ChangeTargetAlbumForm targetForm;

					// Only a single file gets a preview image in the target dialog.
					if (uploadFiles.Count == 1) {
						targetForm = new ChangeTargetAlbumForm(this, lastAlbumId, new Bitmap(uploadFiles[0].FullName));
					} else {
						targetForm = new ChangeTargetAlbumForm(this, lastAlbumId, null);
					}

					DialogResult result = targetForm.ShowDialog();
					if (result != DialogResult.OK) {
						break;
					}

					selectedAlbumIndex = targetForm.comboBoxAlbums.SelectedIndex;

					// Albums are capped at 60 photos: an album of 55 cannot take 6 (61) but can
					// take 5; on refusal the loop reopens the dialog.
					if (albums[selectedAlbumIndex].Size + uploadFiles.Count > 60) {
						MessageBox.Show(b.ab("RQBhAGMAaAAgAEYAYQBjAGUAYgBvAG8AawAgAGEAbABiAHUAbQAgAGMAYQBuACAAaABvAGwAZAAgAHUAcAAgAHQAbwAgADYAMAAgAHAAaABvAHQAbwBzAC4AIABUAGgAZQAgAGMAaABvAHMAZQBuACAAYQBsAGIAdQBtACAAZABvAGUAcwAgAG4AbwB0ACAAaABhAHYAZQAgAGUAbgBvAHUAZwBoACAAcgBvAG8AbQAgAGYAbwByACAAYQBsAGwAIAB0AGgAZQAgAHAAaABvAHQAbwBzACAAeQBvAHUAIABzAGUAbABlAGMAdABlAGQALgAgAFAAbABlAGEAcwBlACAAZQBpAHQAaABlAHIAIABzAGUAbABlAGMAdAAgAGEAIABkAGkAZgBmAGUAcgBlAG4AdAAgAGEAbABiAHUAbQAsACAAYwByAGUAYQB0AGUAIABhACAAbgBlAHcAIABhAGwAYgB1AG0ALAAgAG8AcgAgAHIAZQBkAHUAYwBlACAAdABoAGUAIABuAHUAbQBiAGUAcgAgAG8AZgAgAHAAaABvAHQAbwBzACAAdABvACAAdQBwAGwAbwBhAGQALgA="),
							b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA=="), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					} else {
						key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(b.ab("UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA"), true);
						if (selectedAlbumIndex >= 0) key.SetValue(b.ab(""), albums[selectedAlbumIndex].AlbumId);
						key.Close();

						UploadPhotoDelegate uploadHandler = new UploadPhotoDelegate(UploadPhotoCallback);
						// A caption still starting with the b.ab prompt text is treated as not
						// entered, and an empty caption is sent.
						if (!targetForm.textBoxCaption.Text.StartsWith(b.ab("QQBkAGQAIABwAGgAbwB0AG8AIABjAGEAcAB0AGkAbwBuACAAaABlAHIAZQA=")))
                            aar.NewRequest(APIReqType.UploadPhoto, uploadHandler, albums[selectedAlbumIndex], uploadFiles, targetForm.textBoxCaption.Text);
						else
                            aar.NewRequest(APIReqType.UploadPhoto, uploadHandler, albums[selectedAlbumIndex], uploadFiles, "");
			
						parentForm.wc.Show(b.ab("") + uploadFiles.Count.ToString());
						parentForm.Show();
						this.Hide();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns how many photos were selected at the last PrepareUpload, not how many have been
		/// confirmed.
		/// </summary>
		public int GetPhotosUploaded() {
			return photosToUpload;
		}

		/// <summary>
		/// Opens the folder browser at the current folder; on cancel returns currentFolder
		/// unchanged, and callers assign the result themselves.
		/// </summary>
		public string ChangeFolder() {
			OpenNETCF.Windows.Forms.FolderBrowserDialog dlg = new OpenNETCF.Windows.Forms.FolderBrowserDialog();
			dlg.SelectedPath = currentFolder;

			if (dlg.ShowDialog() == DialogResult.OK) {
				return dlg.SelectedPath;
			} else return currentFolder;
		}

		private void menuItemChangeFolder_Click(object sender, EventArgs e) {
			string newFolder = ChangeFolder();

			// Nothing reloads or is saved when the same folder comes back, including on cancel.
			if (currentFolder != newFolder) {
				currentFolder = newFolder;

				while (!GetMyPictures(currentFolder)) {
					MessageBox.Show(b.ab("QQBuACAAZQByAHIAbwByACAAbwBjAGMAdQByAGUAZAAgAHcAaABpAGwAZQAgAGEAYwBjAGUAcwBzAGkAbgBnACAAZgBvAGwAZABlAHIAIAA=") + currentFolder.ToString(CultureInfo.InvariantCulture) + b.ab("LgAgAFAAbABlAGEAcwBlACAAYwBoAG8AbwBzAGUAIABhACAAbgBlAHcAIABmAG8AbABkAGUAcgAuAA=="), b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEUAcgByAG8AcgBdAA=="), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					currentFolder = ChangeFolder();
				}

				// Written only after a successful load, so the saved folder is one that could be
				// listed.
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(b.ab("UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA"), true);
				key.SetValue(b.ab("QwB1AHIAcgBGAG8AbABkAGUAcgA="), currentFolder);
				key.Close();
			}
		}

		/// <summary>
		/// Unticking in code raises no Click, so the index list and count are reset here directly;
		/// the count label is left to callers.
		/// </summary>
		private void ClearSelection() {
			foreach (CheckBox checkBox in checkBoxes) {
				checkBox.Checked = false;
			}

			if (selectedIndices != null) {
				selectedIndices.Clear();
			}
			selectedCount = 0;
		}

		private void menuItemClearAll_Click(object sender, EventArgs e) {
			ClearSelection();
			labelNumSelected.Text = selectedCount.ToString(CultureInfo.InvariantCulture) + b.ab("IABwAGgAbwB0AG8AcwAgAHMAZQBsAGUAYwB0AGUAZAA=");
		}

		private void menuItemSelectAll_Click(object sender, EventArgs e) {
			int x = 0;
			// Cleared first so no index appears twice; indexes are added in folder order.
			selectedIndices.Clear();
			foreach (CheckBox checkBox in checkBoxes) {
				checkBox.Checked = true;
				selectedIndices.Add(x);
				x++;
			}
			selectedCount = x;
			labelNumSelected.Text = selectedCount.ToString(CultureInfo.InvariantCulture) + b.ab("IABwAGgAbwB0AG8AcwAgAHMAZQBsAGUAYwB0AGUAZAA=");
		}

		/// <summary>
		/// Select All and Clear All are enabled only while the folder shows at least one photo.
		/// </summary>
		private void menuItemMenu_Popup(object sender, EventArgs e) {
			if (photoCount > 0) {
				menuItemSelectAll.Enabled = true;
				menuItemClearAll.Enabled = true;
			} else {
				menuItemSelectAll.Enabled = false;
				menuItemClearAll.Enabled = false;
			}
		}

	}
}
