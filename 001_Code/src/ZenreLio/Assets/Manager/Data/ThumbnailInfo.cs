/*
 * Holds one asset thumbnail and its metadata, each in one of two forms. Metadata is either a
 * parsed PropertyDictionary or its dumped string, and each metadata getter builds its form from
 * the other and drops the source. The image is kept as blob bytes, with the decoded BitmapSource
 * cached alongside them. Each setter clears the other form, so a stale copy is never returned.
 */
using System;
using ZenreLio.Assets.Manager;
using ZalreZo.Data;


namespace ZenreLio.Assets.Manager.Data
{
  public class ThumbnailInfo
  {
    private PropertyDictionary mMetaDataProps;
    private string             mMetaDataString;
    private byte[]             mThumbnailBlob;
    private object             mThumbnailImage; // a BitmapSource; object, so that the class loads without WPF imaging (Mono)

    private readonly object mLock = new object();

    
    public PropertyDictionary MetaData
    {
      get
      {
        if (mMetaDataProps != null)
        {
          return mMetaDataProps;
        }

        // Parses the string on first read and then discards it, so MetaDataString must rebuild it
        // with DumpToString.
        mMetaDataProps = new PropertyDictionary(mMetaDataString);
        mMetaDataString = null;

        return mMetaDataProps;
      }
      set
      {
        mMetaDataString = null;
        mMetaDataProps  = value;
      }
    }


    public string MetaDataString
    {
      get
      {
        lock (mLock)
        {
          // An empty string counts as absent. If a dictionary exists, the string is rebuilt from
          // it; if neither form exists, the result is string.Empty.
          if (!string.IsNullOrEmpty(mMetaDataString))
          {
            return mMetaDataString;
          }

          mMetaDataString = mMetaDataProps != null ? mMetaDataProps.DumpToString() : string.Empty;
          mMetaDataProps  = null;

          return mMetaDataString;
        }
      }
      set
      {
        lock (mLock)
        {
          mMetaDataString = value;
          mMetaDataProps  = null;
        }
      }
    }
    

    public byte[]  ThumbnailBlob
    {
      get { return mThumbnailBlob; }
      set
              {
        mThumbnailBlob  = value;
        mThumbnailImage = null;
      }
    }
    
    public System.Windows.Media.Imaging.BitmapSource ThumbnailImage
    {
      get
      {
        lock (mLock)
        {
          if (mThumbnailImage != null)
          {
            return (System.Windows.Media.Imaging.BitmapSource)mThumbnailImage;
          }

          // Without blob bytes, the image falls back to one chosen by FileExtension. Either way
          // the result stays cached until a setter clears it.
          mThumbnailImage = mThumbnailBlob != null
                            ? ThumbnailFactoryEx.CreateImageFromBlob(this)
                            : ThumbnailFactoryEx.GetImageForExtension(this);
      
          return (System.Windows.Media.Imaging.BitmapSource)mThumbnailImage;
        }
      }
      set
      {
        lock (mLock)
        {
          mThumbnailImage = value;
          mThumbnailBlob  = null;
        }
      }
    }
    
    public int             ThumbnailWidth     { get; set; }
    public int             ThumbnailHeight    { get; set; }
    public ThumbnailFlags  Flags              { get; set; }
    public string          FileExtension      { get; set; }
    public Guid            PartitionGuid      { get; set; }
    public ulong           Id                 { get; set; }


    public ThumbnailInfo()
    {
      ThumbnailWidth  = 128;
      ThumbnailHeight = 128;
    }


    public bool IsImagePresent()
    {
      lock (mLock)
      {
        // Also true when Flags lacks CustomThumbnailPresent. A flagged custom thumbnail counts as
        // present only once its image is cached.
        return mThumbnailImage != null || !Flags.HasFlag(ThumbnailFlags.CustomThumbnailPresent);
      }
    }
  }
}
