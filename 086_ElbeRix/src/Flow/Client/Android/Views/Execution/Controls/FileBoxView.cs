/*
 * Lists the files held in a FileBoxViewModel as tappable rows, opens a file with an external app
 * on tap, and adds files picked from storage or captured with the camera. RenderView rebuilds the
 * whole view from Model.Value. InitReadFiles gives each file an ImageButton with ids 1, 2, 3… and
 * records a FileAction for it, and InitCommands adds the Add button under AddFileButtonId. OnClick
 * and OnLongClick find the FileAction by view id. For adding, this view registers itself as the
 * hosting ExecutionView's FileUpploadCallback, whose FileChoosen method takes the chosen content
 * URI and appends a new reference to the model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class FileBoxView : MvxLinearLayout, View.IOnClickListener, IFileUpploadCallback, View.IOnLongClickListener, IExecutionControl
    {
        /// <summary>
        /// Ties one row's button id to the view intent, file reference and MIME type computed in
        /// InitReadFiles, so a click can be traced back to its file.
        /// </summary>
        internal class FileAction
        {
            public FileAction(int buttonId, Intent intent, FileBoxViewModel.FileReference fileReference, string mimeType)
            {
                FileReference = fileReference;
                MimeType = mimeType;
                ButtonId = buttonId;
                Intent = intent;
            }

            public int ButtonId { get; private set; }

            public Intent Intent { get; private set; }

            public FileBoxViewModel.FileReference FileReference { get; private set; }

            public string MimeType { get; private set; }
        }

        /// <summary>
        /// Replaced on every RenderView, so its ids only match the buttons of the latest render.
        /// </summary>
        private List<FileAction> buttonAndIntents;
        private FileBoxViewModel model;
        /// <summary>
        /// Serves both as the Add button's view id and as the request code for
        /// StartActivityForResult; file buttons count up from 1 and stay apart from it while there
        /// are fewer than 10001 files.
        /// </summary>
        private const int AddFileButtonId = 10001;

        public FileBoxView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Orientation = Orientation.Horizontal;
        }

        public FileBoxViewModel Model
        {
            get { return model; }
            set
            {
                // Rendering happens only for a non-null model; a null model hides the control but
                // leaves the earlier children in place.
                model = value;
                if (model != null)
                {
                    RenderView();
                }

                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Set in OnClick to the absolute path of the temp file created for a camera capture.
        /// </summary>
        public string TempFileName { get; set; }

        private void RenderView()
        {
            // Clears all children first, so each render replaces the previous rows instead of
            // appending to them.
            RemoveAllViews();

            var mainTable = new TableLayout(Context);
            mainTable.SetGravity(GravityFlags.Left);
            var layoutParams = new TableLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(0, 10, 0, 10);
            // Overrides the MatchParent width given to the constructor, so the table wraps its
            // content.
            layoutParams.Width = ViewGroup.LayoutParams.WrapContent;
            mainTable.LayoutParameters = layoutParams;

            var label = new TextView(Context) { Text = model.Prompt };
            label.SetTextColor(Color.ParseColor("#FF4A83B2"));
            label.SetTypeface(null, TypefaceStyle.Bold);

            // Files go in before commands, so the Add row sits below the file list.
            InitReadFiles(mainTable);
            InitCommands(mainTable);

            var mainLayout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            mainLayout.AddView(label);
            mainLayout.AddView(mainTable);
            base.AddView(mainLayout);
        }

        private void InitCommands(TableLayout mainTable)
        {
            var row = new TableRow(Context);
            row.LayoutParameters = new TableLayout.LayoutParams(
                    ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent);

            // When AllowAdd is false the row is still added, just empty.
            if (Model.AllowAdd)
            {
                var addButton = new Button(Context)
                {
                    Text = "Add",
                    Id = AddFileButtonId,
                };
                addButton.SetPadding(15, 15, 15, 15);
                addButton.SetOnClickListener(this);
                row.AddView(addButton);
            }

            mainTable.AddView(row);
        }

        private void InitReadFiles(ViewGroup mainTable)
        {
            // Ids follow list order starting at 1; clicks are matched back through
            // buttonAndIntents rather than by position.
            var i = 1;
            buttonAndIntents = new List<FileAction>();
            foreach (var fileReference in Model.Value)
            {
                var gridRow = new TableRow(Context);

                if (fileReference.IsNew)
                {
                    gridRow.SetBackgroundColor(Color.LightGreen);
                }

                // Takes everything after the last dot, so "report.PDF" gives "PDF"; a name without
                // a dot yields the whole name, because LastIndexOf returns -1 and the substring
                // starts at 0.
                var extention = fileReference.Name.Substring(fileReference.Name.LastIndexOf('.') + 1);
                var intent = new Intent(global::Android.Content.Intent.ActionView);
                var mime = MimeTypeMap.Singleton;
                string type;
                // .msg gets a fixed MIME type; other extensions are looked up lowercase in the
                // platform map, which returns null for unknown ones.
                if (extention.ToLowerInvariant() == "msg")
                {
                    type = "application/vnd.ms-outlook";
                }
                else
                {
                    type = mime.GetMimeTypeFromExtension(extention.ToLower(CultureInfo.InvariantCulture));
                }

                intent.SetType(type);

                var button = new ImageButton(Context) { Id = i };
                buttonAndIntents.Add(
                    new FileAction(i, intent, fileReference, type));
                i++;

                // A substring test on the joined text, so "jpeg" and "png" match, as does any
                // extension found inside that text.
                if (".jpg,.jpeg,.png,.gif,.bmp".Contains(extention.ToLower()))
                {
                    button.SetImageResource(Resource.Drawable.ElbeRix_File_Image);
                }
                else
                {
                    button.SetImageResource(Resource.Drawable.ElbeRix_File);
                }

                button.SetMinimumWidth(200);
                button.SetOnClickListener(this);
                button.SetOnLongClickListener(this);
                gridRow.AddView(button);
               
                var filenameLabel = new TextView(Context) { Text = fileReference.Name };
                filenameLabel.SetTextColor(Color.Black);
                filenameLabel.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Normal);
                filenameLabel.SetPadding(30, 0, 0, 0); 
                gridRow.AddView(filenameLabel);
                // Besides layout settings, this also appends a one-pixel separator view as the
                // row's last cell.
                StyleTableRow(gridRow);
                mainTable.AddView(gridRow);
            }
        }

        private void StyleTableRow(TableRow tableRow)
        {
            tableRow.SetVerticalGravity(GravityFlags.CenterVertical);
            tableRow.SetHorizontalGravity(GravityFlags.Left);
            var layoutParams = new TableLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(0, 10, 0, 10);
            layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
            tableRow.LayoutParameters = layoutParams;

            var sep = new View(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1)
            };
            sep.SetBackgroundColor(Color.Black);
            tableRow.AddView(sep);
        }

        public void OnClick(View view)
        {
            // The Add button opens a choice between picking a file and taking a picture; any other
            // id belongs to a file button.
            if (view.Id == AddFileButtonId)
            {

                var builder = new AlertDialog.Builder(Context);
                builder.SetMessage("Choose file or take picture")
                    .SetTitle("Choose");

                builder.SetPositiveButton(
                    "Choose file", (sender, args) =>
                    {
                        var imageIntent = new Intent(global::Android.Content.Intent.ActionGetContent);
                        imageIntent.SetType("*/*");
                        SetFileChoosenCallback(imageIntent);
                    });

                builder.SetNegativeButton("Take picture", (sender, args) =>
                {
                    var pictureDir = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads);
                    // The temp file is created up front in the public Downloads directory so the
                    // camera app has a target file; its path is kept in TempFileName.
                    var file = Java.IO.File.CreateTempFile("IMG_", ".png", pictureDir);

                    var imUri = global::Android.Net.Uri.FromFile(file);
                    TempFileName = file.AbsolutePath;
                    
                    var captureIntent = new Intent(MediaStore.ActionImageCapture);
                    // put in extra so the camera app will save the output in this location
                    captureIntent.PutExtra(MediaStore.ExtraOutput, imUri);
                    SetFileChoosenCallback(captureIntent);
                });

                builder.Show();
            }
            else
            {
                var buttonAndIntent = ButtonAndIntent(view);
                ReadFile(buttonAndIntent);
            }
        }

        private void SetFileChoosenCallback(Intent fileintent)
        {
            // Requires the view's context to be an ExecutionView; any other host makes this cast
            // throw InvalidCastException.
            var activity = (ExecutionView)Context;
            activity.FileUpploadCallback = this;
            activity.StartActivityForResult(fileintent, AddFileButtonId);
        }

        private FileAction ButtonAndIntent(View view)
        {
            // Returns null when no recorded action has this view's id.
            return buttonAndIntents.Find(b => b.ButtonId == view.Id);
        }

        private void ReadFile(FileAction buttonAndIntent)
        {
            // Copies the file's bytes into the public Downloads directory under its own name,
            // replacing any file of that name (FileMode.Create), so the external app gets a real
            // file path.
            var tempName = $"{(global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads))}/{System.IO.Path.GetFileName(buttonAndIntent.FileReference.Name)}";
            using (var fileStream = new FileStream(tempName, FileMode.Create))
            {
                using (var sourceStream = buttonAndIntent.FileReference.StreamFunc.Invoke())
                {
                    sourceStream.CopyTo(fileStream);
                    fileStream.Flush();
                    fileStream.Close();
                }
            }

            var path = tempName;
            var file = new Java.IO.File(path);
            var intent = buttonAndIntent.Intent;
            // Reuses the intent built in InitReadFiles, attaching the file URI and its MIME type
            // just before launching.
            intent.SetDataAndType(global::Android.Net.Uri.FromFile(file), buttonAndIntent.MimeType);
            try
            {
                Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException ex) //thrown if no applications are able to show a file of this type.
            {
                var alert = new AlertDialog.Builder(Context);
                alert.SetTitle("Error");
                alert.SetMessage("No applications installed to open this file type");
                alert.SetPositiveButton("OK", (a, b) => { });
                alert.Show();
            }
            // Java's DeleteOnExit only removes the file when the virtual machine terminates, so
            // the copy stays in Downloads while the app runs.
            file.DeleteOnExit();
        }

        public void FileChoosen(Uri uri)
        {
            // Any failure while reading the URI is shown as an alert with the exception message,
            // and the view is then not re-rendered.
            try
            {
                var fileName = GetFileName(uri);
                using (var sourceStream = Context.ContentResolver.OpenInputStream(uri))
                {
                    CreateFileReference(sourceStream, fileName);
                }
                // Re-renders so the new file appears as a highlighted row.
                RenderView();
            }
            catch (Exception ex)
            {
                var alert = new AlertDialog.Builder(Context);
                alert.SetTitle("Error");
                alert.SetMessage(ex.Message);
                alert.SetPositiveButton("OK", (a, b) => { });
                alert.Show();
            }
        }

        private void CreateFileReference(Stream sourceStream, string fileName)
        {
            using (var fileStream = new MemoryStream())
            {
                // Seekable streams are rewound so the whole content is copied; non-seekable ones
                // are read from their current position.
                if (sourceStream.CanSeek)
                {
                    sourceStream.Position = 0;
                }
                sourceStream.CopyTo(fileStream);
                // The byte array is captured by the closure, so each StreamFunc call returns a
                // fresh stream over the same copy, and disposing this MemoryStream does not affect
                // it.
                var bytes = fileStream.ToArray();
                var fileReference = new FileBoxViewModel.FileReference
                {
                    IsNew = true,
                    Name = fileName,
                    StreamFunc = () => new MemoryStream(bytes)
                };
                // Appends to the model's list; it only shows up on the next RenderView.
                Model.Value.Add(fileReference);
            }
        }

        private string GetFileName(Uri uri)
        {
            // Asks the content provider for the display-name column; a null or empty cursor falls
            // back to the URI's last path segment.
            string[] projection = { "_display_name" };
            var cursor = Context.ContentResolver.Query(uri, projection, null, null, null);
            if (cursor != null)
            {
                try
                {
                    if (cursor.MoveToFirst())
                    {
                        return cursor.GetString(0);
                    }
                }
                finally
                {
                    // Runs in finally, so the cursor is closed even when the name is returned from
                    // inside the try.
                    cursor.Close();
                }
            }
            return uri.LastPathSegment;
        }

        public bool OnLongClick(View view)
        {
            // Only references flagged IsNew offer deletion; returning true consumes the long click
            // in every case, so no regular click follows.
            var fileReference = ButtonAndIntent(view).FileReference;
            if(fileReference.IsNew)
            {
                var builder = new AlertDialog.Builder(Context);
                builder.SetTitle("Delete?");
                builder.SetMessage("Do you want to delete " + fileReference.Name);
                builder.SetNegativeButton("NO", (a, b) => { });
                builder.SetPositiveButton("YES", (a, b) => { DeleteFile(fileReference); });
                builder.Show();
            }
            return true;
        }

        protected override IParcelable OnSaveInstanceState()
        {
            return base.OnSaveInstanceState();
        }

        private void DeleteFile(FileBoxViewModel.FileReference fileReference)
        {
            // Removes the reference and re-renders, which renumbers the remaining buttons from 1.
            Model.Value.Remove(fileReference);
            RenderView();
        }
    }
}
