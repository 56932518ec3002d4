/*
 * Holds per-language default strings. Each language class passes its code to the base constructor
 * and then sets its strings one key at a time. Set keeps each pair in this object's Defaults and
 * also hands it to DictionaryManager.SetValue under the language code, so building an instance is
 * what registers that language's text. The three language classes set the same keys, and callers
 * such as ContinueUI and BridgesSceneManager look them up by key.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DictionaryLanguage
{
    /// <summary>
    /// Filled only through Set and holds the last value given for each key; protected so subclasses
    /// can read it.
    /// </summary>
    protected Dictionary<string, string> Defaults;

    /// <summary>
    /// Fixed in the constructor; every Set from this object registers under this code.
    /// </summary>
    DictionaryManager.Language Code;

    /// <summary>
    /// Runs before a derived constructor body, so Defaults already exists when the subclass's Set
    /// calls begin.
    /// </summary>
    public DictionaryLanguage(DictionaryManager.Language Lang)
    {
        Defaults = new Dictionary<string, string>();
        Code = Lang;
    }

    /// <summary>
    /// Assigning through the indexer replaces an existing key instead of throwing, so a repeated
    /// key keeps its last value in Defaults; the same value then goes to DictionaryManager.SetValue
    /// with this object's code and a true flag.
    /// </summary>
    public void Set(string key, string value)
    {
        Defaults[key] = value;
        DictionaryManager.SetValue(key, Code, value, true);
    }
}

/// <summary>
/// Arabic strings, registered under the ar code as soon as an instance is constructed.
/// </summary>
public class DictionaryLanguage_ar : DictionaryLanguage
{
    public DictionaryLanguage_ar() : base(DictionaryManager.Language.ar)
    {
        // Connection and server messages come first, then general button and menu labels.
        Set("no_internet", "يوجد خلل في الاتصال بالانترنت");
        Set("server_down", "نقوم حالياً بإجراء صيانة مؤقتة للسيرفر، الرجاء المحاولة بعد قليل");
        // Values are display text only; the year here and the clock strings in the _time keys are
        // not parsed by this class.
        Set("copy", "الانقالب الفاشل، الحقوق محفوظة 2017");
        Set("facebook_login", "التسجيل عبر الفيسبوك");
        Set("loading", "جاري التحميل");
        Set("ok", "حسناً");
        Set("cancel", "إلغاء");
        Set("close", "إغلاق");
        Set("restart", "إعادة");
        Set("information", "معلومات");
        Set("exit", "خروج");
        Set("test", "تجريب");
        Set("test_message", "هذه رسالة تجريبية باللغة العربية");
        Set("buy", "شراء");
        Set("store", "المتجر");
        Set("language", "اللغة");
        Set("settings", "الإعدادات");
        Set("no_ads", "بدون إعلانات");
        Set("chapter", "المشهد");        
        // Each scene name key has a matching key with a _time suffix, so adding a scene means
        // adding both keys in every language.
        Set("the_parliament", "البرلمان");
        Set("the_parliament_time", "12:30 م");
        Set("the_bosphorus", "جسر البوسفور");
        Set("the_bosphorus_time", "01:10 ص");
        Set("the_president", "إنقاذ الرئيس");
        Set("the_president_time", "12:30 ص");
        Set("people_victory", "انتصار الشعب");
        Set("people_victory_time", "12:30 ص");
        // Payment status messages, then package titles and descriptions numbered 1 to 5, with the
        // fifth keyed package5_no_ads.
        Set("payment_success", "تم شراء الباقة بنجاح");
        Set("payment_canceled", "تم إلغاء عملية الشراء");
        Set("payment_failed", "فشلت عملية الشراء، الرجاء المحاولة مرةً أخرى");
        Set("package1_title", "الباقة 1");
        Set("package1_description", "وصف الباقة 1 هنا، هذه رسالة تجريبية");
        Set("package2_title", "الباقة 2");
        Set("package2_description", "وصف الباقة 2 هنا، هذه رسالة تجريبية");
        Set("package3_title", "الباقة 3");
        Set("package3_description", "وصف الباقة 3 هنا، هذه رسالة تجريبية");
        Set("package4_title", "الباقة 4");
        Set("package4_description", "وصف الباقة 4 هنا، هذه رسالة تجريبية");
        Set("package5_no_ads_title", "الباقة الذهبية");
        Set("package5_no_ads_description", "وصف الباقة 5 هنا، هذه رسالة تجريبية");
        // Win and lose messages per scene, and the text offering a rewarded video.
        Set("you_lost", "لقد خسرت");
        Set("parliament_lose_message", "حاول مرةً أخرى، يجب أن تكون أسرع في ترميم المباني المدمرة");
        Set("rewarded_ad_description", "يمكنك مشاهدة فيديو لمتابعة اللعب من المكان الذي وصلت إليه");
        Set("you_won", "لقد فزت");
        Set("parliament_win_message", "عظيم جداً، لقد نجحت في ترميم المباني المدمرة");       
        Set("share_screen_on_facebook_sign_first", "يجب تسجيل الدخول على الفيسبوك حتى تتمكن من مشاركة النتيجة");
        Set("share_screen_on_facebook", "شارك نتيجتك");
        Set("share_screen_on_facebook_success", "تمت مشاركة النتيجة على حسابك على الفيسبوك بنجاح");        
        Set("retry", "أعد المحاولة");
        Set("share_screen_on_facebook_failed", "حدثت مشكلة أثناء مشاركة النتيجة على حسابك على الفيسبوك, يمكنك المحاولة مرة أخرى");        
        Set("parliament_tutorial_text", "اضغط على الجزء المدمر من المبنى لترميمه");
        // The bidges spelling of this key and of bidges_tools_tutorial_text matches the keys
        // BridgesSceneManager asks for; renaming one side alone breaks the lookup.
        Set("bidges_tutorial_text", "اضغط على أيقونات هنا لاستدعاء عربات توقف تقدم الانقلابيين");
        Set("bridges_lose_message", "يجب عليك أن تدافع بشكل أسرع، استدعِ العربات بأسرع وقت ممكن");
        Set("bridges_win_message", "عظيم، لقد قمت بالدفاع بشكل جيد");        
        Set("next", "التالي");
        Set("previous", "السابق");
        Set("prime_minister", "رئيس الوزراء");
        Set("prime_minister_time", "12:30 م");
        Set("exit_confirmation", "هل ترغب حقاً في الخروج؟");
        Set("continue", "تابع");
        // Read by ContinueUI.Awake, which wraps the localized text at 30 per line.
        Set("continue_next_level", "المتابعة إلى المرحلة التالية مباشرةً");
        Set("continue_next_level_rewarded", "المتابعة إلى المرحلة التالية مع الحصول على بعض القوة المضافة");
        Set("beta_version", "نسخة تجريبية");
        // Holds a page address as plain text; the value is the same in all three languages.
        Set("facebook_page_url", "https://game-page.example/");

        // Invitation texts and their success and failure messages.
        Set("invitation_text", "أدعوك للعب الإنقلاب الفاشل في تركيا");
        Set("pick_a_choice", "يرجى الاختيار");
        Set("invitation_failed", "حدثت مشكلة أثناء إرسال الدعوة، يمكنك المحاولة مرةً أخرى");
        Set("invitation_done", "تمت الدعوة بنجاح");

        // Information texts for the game and for each scene.
        Set("game_info", "لعبة الإنقلاب الفاشل في تركيا لعبة الإنقلاب الفاشل في تركيا");
        Set("parliament_information", "معلومات اللعب في البرلمان هنا");
        Set("bridges_information", "معلومات اللعب في الجسر هنا");
        Set("error", "خلل");

        // Messages for the result of a login attempt.
        Set("facebook_login_success", "تم تسجيل الدخول إلى الفيسبوك بنجاح");
        Set("facebook_login_failed", "حدث خلل أثناء تسجيل الدخول إلى الفيسبوك، يمكنك المحاولة مرةً أخرى");

        // Requested by BridgesSceneManager when it shows the tools tutorial.
        Set("bidges_tools_tutorial_text", "قم بسحب العناصر المساعدة إلى المشهد ثم إفلاتها في المكان المناسب");
        Set("iap_restore", "استعادة المشتريات");
    }
}

/// <summary>
/// English strings, registered under the en code; same keys as the Arabic class.
/// </summary>
public class DictionaryLanguage_en : DictionaryLanguage
{
    public DictionaryLanguage_en() : base(DictionaryManager.Language.en)
    {
        Set("no_internet", "There is currently no internet connection");
        Set("server_down", "We are maintaining our server, we'll be back in few minutes");
        Set("copy", "Failed Coup, Copy rights reserved 2017");
        Set("facebook_login", "Login with Facebook");
        Set("loading", "Loading");
        Set("ok", "OK");
        Set("cancel", "Cancel");
        Set("close", "Close");
        Set("restart", "Restart");
        Set("information", "Information");
        Set("exit", "Exit");
        Set("test", "Test");
        Set("test_message", "This is a test message written in English");
        // These values are upper-case in the strings themselves, so casing comes from the data,
        // not from code.
        Set("buy", "BUY");
        Set("store", "STORE");
        Set("language", "Language");
        Set("settings", "SETTINGS");
        Set("no_ads", "NO ADS");
        Set("chapter", "Chapter");
        
        Set("the_parliament", "The Parliament");
        Set("the_parliament_time", "12:30 AM");
        Set("the_bosphorus", "The Bosphorus");
        Set("the_bosphorus_time", "01:10 PM");
        Set("the_president", "The President");
        Set("the_president_time", "12:30 AM");
        Set("people_victory", "People Victory");
        Set("people_victory_time", "12:30 AM");


        Set("payment_success", "Payment has been successfully done");
        Set("payment_canceled", "Payment has been canceled");
        Set("payment_failed", "Payment has failed, please try again later");
        // Package texts use the same numbering, with the fifth package under the no_ads keys.
        Set("package1_title", "Package 1");
        Set("package1_description", "Package 1 description goes here, this is a test message");
        Set("package2_title", "Package 2");
        Set("package2_description", "Package 2 description goes here, this is a test message");
        Set("package3_title", "Package 3");
        Set("package3_description", "Package 3 description goes here, this is a test message");
        Set("package4_title", "Package 4");
        Set("package4_description", "Package 4 description goes here, this is a test message");
        Set("package5_no_ads_title", "Premium");
        Set("package5_no_ads_description", "Package 5 description goes here, this is a test message");
        Set("you_lost", "You Lost");
        Set("parliament_lose_message", "Try again and use added power, you should play more quickly.");
        Set("rewarded_ad_description", "You can watch a video to complete from the point you lost at");
        Set("you_won", "You Won");
        Set("parliament_win_message", "That is great, you played will this time");
        Set("share_screen_on_facebook_sign_first", "You must login on facebook to share the result on your wall");
        Set("share_screen_on_facebook", "Share Your Result");
        Set("share_screen_on_facebook_success", "You have successfully shared the result on your wall");        
        Set("retry", "Retry");
        Set("share_screen_on_facebook_failed", "Error happened while sharing the result, you can retry if you want");
        Set("parliament_tutorial_text", "Click on the hit building side to fix it");
        // Key spelled as in the Arabic class so BridgesSceneManager finds it.
        Set("bidges_tutorial_text", "Click on the icons here to call cars");
        Set("bridges_lose_message", "Defend faster, call the appropriate vehicle as fast as you can.");
        Set("bridges_win_message", "Great, you defended well, and the Army is so abused now.");      
        Set("next", "Next");
        Set("previous", "Previous");
        Set("prime_minister", "Prime Minister");
        Set("prime_minister_time", "12:30 AM");
        Set("exit_confirmation", "Are you sure you want to exit?");
        Set("continue", "Continue");
        // Both continue texts are the ones ContinueUI wraps and shows on its two buttons.
        Set("continue_next_level", "Continue to next level directly");
        Set("continue_next_level_rewarded", "Continue to next level after getting some added power");
        Set("beta_version", "Beta Version");
        Set("facebook_page_url", "https://game-page.example/");

        Set("invitation_text", "I invite you to play Failed Coup");
        Set("pick_a_choice", "Pick a Choice");
        // Set in the opposite order from the other classes, which makes no difference since
        // entries are found by key.
        Set("invitation_done", "Invitation Done successfully");
        Set("invitation_failed", "Problem happened while sending invitation, you can try again");

        Set("game_info", "Failed Coup game");
        Set("parliament_information", "How to play in parliament information here");
        Set("bridges_information", "How to play in Bosphorus information here");
        Set("error", "Error");

        Set("facebook_login_success", "You have successfully logged in to Facebook");
        Set("facebook_login_failed", "Error happened while logging to Facebook, you can try again");

        // Tools tutorial text, looked up under the same key as in the other languages.
        Set("bidges_tools_tutorial_text", "Drag the helping tools and drop them on the position you want");
        Set("iap_restore", "Restore Purchases");
    }
}

/// <summary>
/// Turkish strings, registered under the tr code with the same keys as the Arabic and English
/// classes.
/// </summary>
public class DictionaryLanguage_tr : DictionaryLanguage
{
    public DictionaryLanguage_tr() : base(DictionaryManager.Language.tr)
    {
        Set("no_internet", "Şu anda internet bağlantısı yok");
        Set("server_down", "Sunucumuzu koruyoruz, birkaç dakika sonra geri geleceğiz");
        Set("copy", "Başarısız Darbe, Kopyalama hakları saklıdır 2017");
        Set("facebook_login", "Facebook ile giriş");
        Set("loading", "Yükleniyor");
        Set("ok", "Tamam");
        Set("cancel", "İptal et");
        Set("close", "Kapat");
        Set("restart", "Tekrar başlat");
        Set("information", "Bilgi");
        Set("exit", "Çıkış");
        Set("test", "Test");
        Set("test_message", "Bu, Türkçe yazılmış bir test mesajıdır");
        Set("buy", "AL");
        Set("store", "MAĞAZA");
        Set("language", "Dil");
        Set("settings", "AYARLAR");
        Set("no_ads", "REKLAMSIZ");
        Set("chapter", "Bölüm");

        // Scene names and their _time companions, as in the other languages.
        Set("the_parliament", "TBMM");
        Set("the_parliament_time", "12:30 AM");
        Set("the_bosphorus", "Boğaz");
        Set("the_bosphorus_time", "01:10 PM");
        Set("the_president", "Başkan");
        Set("the_president_time", "12:30 AM");
        Set("people_victory", "İnsanlar Zafer");
        Set("people_victory_time", "12:30 AM");


        // Payment messages and package texts, keyed like the other classes.
        Set("payment_success", "Ödeme başarıyla yapıldı");
        Set("payment_canceled", "Ödeme iptal edildi");
        Set("payment_failed", "Ödeme başarısız oldu, lütfen daha sonra tekrar deneyin");
        Set("package1_title", "Paket 1");
        Set("package1_description", "Paket 1 açıklaması buraya gider, bu bir test mesajıdır");
        Set("package2_title", "Paket 2");
        Set("package2_description", "Paket 2 açıklaması buraya gider, bu bir test mesajıdır");
        Set("package3_title", "Paket 3");
        Set("package3_description", "Paket 3 açıklaması buraya gider, bu bir test mesajıdır");
        Set("package4_title", "Paket 4");
        Set("package4_description", "Paket 4 açıklaması buraya gider, bu bir test mesajıdır");
        Set("package5_no_ads_title", "Ödül");
        Set("package5_no_ads_description", "Paket 5 açıklaması buraya gider, bu bir test mesajıdır");
        Set("you_lost", "Kaybettin");
        Set("parliament_lose_message", "Tekrar deneyin ve güç tüketin, daha hızlı oynamalısınız.");
        Set("rewarded_ad_description", "Kaybettiğiniz noktadan tamamlamak için bir video izleyebilirsiniz.");
        Set("you_won", "Kazandın");
        Set("parliament_win_message", "Bu harika, sen oynayacak bu sefer olacak");
        Set("share_screen_on_facebook_sign_first", "Sonucu duvarınıza paylaşmak için Facebook'a giriş yapmalısınız.");
        Set("share_screen_on_facebook", "Sonuçlarınızı Paylaşın");
        Set("share_screen_on_facebook_success", "Sonuçunuzu duvarınızda başarıyla paylaştınız.");
        Set("retry", "Tekrar dene");
        Set("share_screen_on_facebook_failed", "Sonuç paylaşılırken bir hata oluştu, isterseniz tekrar deneyebilirsiniz.");
        Set("parliament_tutorial_text", "Düzeltmek için çarpıcı tarafı tıklayın");
        // Same bidges key spelling as elsewhere, so the bridges tutorial finds the Turkish text.
        Set("bidges_tutorial_text", "Arabaları aramak ve savunmak için simgeleri tıklayın");
        Set("bridges_lose_message", "Daha hızlı savunun, mümkün olan en kısa sürede uygun aracı arayın.");
        Set("bridges_win_message", "Harika, defnedildin ve Ordu artık çok kötü muamele gördü..");
        Set("next", "Sonraki");
        Set("previous", "Önceki");
        Set("prime_minister", "Başbakan");
        Set("prime_minister_time", "12:30 AM");
        Set("exit_confirmation", "Çıkmak istediğine emin misin?");
        Set("continue", "Devam Et");
        // Wrapped at 30 per line by ContinueUI like the other languages' versions.
        Set("continue_next_level", "Bir sonraki seviyeye doğrudan git");
        Set("continue_next_level_rewarded", "Ek güç elde ettikten sonra bir sonraki seviyeye geçin");
        Set("beta_version", "Beta sürümü");
        Set("facebook_page_url", "https://game-page.example/");

        Set("invitation_text", "Seni Başarısız Darbe oynamaya davet ediyorum");
        Set("pick_a_choice", "Bir Seçim Al");
        Set("invitation_failed", "Davetiyeyi gönderirken sorun oldu, tekrar deneyebilirsiniz");
        Set("invitation_done", "Davetiye başarıyla tamamlandı");

        Set("game_info", "Başarısız Darbe");
        Set("parliament_information", "Parlamentoda oynamak için buraya tıklayınız.");
        Set("bridges_information", "Boğazda nasıl oynanır burada bilgi");
        Set("error", "Hata");

        Set("facebook_login_success", "Başarıyla Facebook'ta oturum açtınız.");
        Set("facebook_login_failed", "Facebook'a giriş yaparken hata oldu, tekrar deneyebilirsiniz.");

        // The last two keys close the set; a new key needs a Set line in each of the three classes
        // to exist in every language.
        Set("bidges_tools_tutorial_text", "Yardım araçlarını sürükleyip istediğiniz konuma bırakın");
        Set("iap_restore", "Satın almayı geri yükle");
    }
}
